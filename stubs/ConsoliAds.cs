// Stand-in for the ConsoliAds mediation service: no ad is shown; it logs each interstitial asked for.
using UnityEngine;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();
    public void ShowInterstitial(int sceneIndex) => Debug.Log("Interstitial ad " + sceneIndex);
}
