// Stand-in for the game maker's own SDK: the purchase tracker component. Logs each purchase it is
// told of.
using UnityEngine;

namespace Percent.Event
{
    public class PercentTracker : MonoBehaviour
    {
        public void triggerInAppPurchase(string productId)
        {
            Debug.Log("[Tracker] in-app purchase " + productId);
        }
    }
}
