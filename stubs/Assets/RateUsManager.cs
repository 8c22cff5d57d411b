// Stand-in for the AppAdvisory rating prompt, which can't be had here: it prints the prompt.
using System;

namespace AppAdvisory.VSRATE
{
    public static class RateUsManager
    {
        public static void ShowRateUsMessage()
        {
            Console.WriteLine("Rate us: do you enjoy the game? Please rate it.");
        }
    }
}
