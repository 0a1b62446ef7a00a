// Stand-in for the Google Analytics client: an analytics service is not rebuilt here, so each
// hit is recorded in the log and nothing is sent.
using UnityEngine;

namespace GoogleAnalytics
{
    public static class Client
    {
        public static void SendEventHit(string category, string action, string label, int value, bool nonInteraction)
        {
            Debug.Log("Analytics hit: " + category + "/" + action + "/" + label + " = " + value);
        }
    }
}
