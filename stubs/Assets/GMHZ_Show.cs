// Stand-in for the GMHZ ad service, which can't be had here: it shows no ad and says so on the
// standard output. Rewarded ads are always available and always play to the end.
using System;

public class GMHZ_Show
{
    public static readonly GMHZ_Show Instance = new GMHZ_Show();

    public static event Action IncentivizedComplited;
    public static event Action IncentivizedIncomplited;

    public static bool IncentivizedAvailable => true;

    public void ShowNow()
    {
        Console.WriteLine("Ad: an interstitial ad was shown (stand-in, nothing displayed)");
    }

    public void ShowIncentivized()
    {
        Console.WriteLine("Ad: a rewarded ad played to the end (stand-in, nothing displayed)");
        if (IncentivizedComplited != null)
            IncentivizedComplited();
    }
}
