/*
 * Holds scene references for the menu, and in Awake hides all seven tutorial tip objects so each
 * one starts inactive however it was saved in the scene. The other fields are only stored here for
 * other components to read.
 */
using UnityEngine;

public class SceneMenuRef : MonoBehaviour
{
    public CanvasGroup allUI;
    public GameObject ship;
    public AbilityInfo[] abilityList;
    public GameObject GradeTipGO;
    public GameObject MissionTipGO;
    public GameObject FreePointTipGO;
    public StoryUISelection StoryUI;
    public GameObject mission_tip_tutor;
    public GameObject mission_tip2_tutor;
    public GameObject upgrade_tip_tutor;
    public GameObject upgrade_tip2_tutor;
    public GameObject artefact_tip_tutor;
    public GameObject artefact_tip2_tutor;
    public GameObject finalMission_tip_tutor;
    public Animator mainManipulators;
    public Animator artefactHolder;
    public Animator artefactManipulator;
    public GameObject storyManipulator;
    public GameObject artefactPanel;
    public GameObject rotateContainer;
    public Renderer roadRender;
    public AnimationCurve roadLightCurve;
    public CanvasGroup backButton;
    public GameObject fullVersionBanner;
    public GameObject cuVersionBanner;

    private void Awake()
    {
        // Every tip field must be assigned in the Inspector; a missing one makes Awake throw and
        // leaves the tips after it as saved.
        this.mission_tip_tutor.SetActive(false);
        this.mission_tip2_tutor.SetActive(false);
        this.upgrade_tip_tutor.SetActive(false);
        this.upgrade_tip2_tutor.SetActive(false);
        this.artefact_tip_tutor.SetActive(false);
        this.artefact_tip2_tutor.SetActive(false);
        this.finalMission_tip_tutor.SetActive(false);
    }
}
