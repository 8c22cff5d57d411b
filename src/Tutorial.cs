/*
 * Builds the mission briefing texts for the line in StaticData.CurrentLine, then shows them on a
 * panel one page at a time, moving on with each Click. Entry 0 of parts is an onboarding list
 * shown on a first run; each other entry holds the briefing for the mission of the same number.
 * When a list runs out, the panel closes and MainController resumes; on a first run the panel goes
 * on from the onboarding list to entry 1 instead. Init must run before ShowText or Click, because
 * both read parts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class Tutorial : MonoBehaviour
{
    public Text label;
    public Text missionLabel;

    /// <summary>
    /// Sixteen lists indexed by mission: 0 is the onboarding walkthrough, and 1 to 15 hold one
    /// briefing each.
    /// </summary>
    List<string>[] parts;
    /// <summary>
    /// Index into parts of the list now shown.
    /// </summary>
    int lvl;
    /// <summary>
    /// Page within the current list.
    /// </summary>
    int part;
    /// <summary>
    /// Local copy of StaticData.first_time, taken in ShowText, so Click still knows it is a first
    /// run after the stored flag is cleared.
    /// </summary>
    bool first_time;
    /// <summary>
    /// Gate for Click; only showText lowers it, while text is being revealed.
    /// </summary>
    bool can_click = true;

    public void Init()
    {

        // The array size fixes the limit at 15 missions plus onboarding; a higher level would
        // index past the end.
        parts = new List<string>[16];

        // Each case puts the same eight onboarding pages into entry 0 and one briefing per mission
        // after it; a line value with no case leaves every entry null.
        switch (StaticData.CurrentLine){

            case 1:
                parts[0] = new List<string>();
                parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
                parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
                parts[0].Add("Turn up the speed lever to start moving.");
                parts[0].Add("To stop the train - just turn down the speed lever.");
                parts[0].Add("And then turn up the brake lever");
                parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
                parts[0].Add("This button opens and closes the doors.");
                parts[0].Add("Now, turn up the left lever and start moving. Good luck!");

                parts[1] = new List<string>();
                parts[1].Add("Welcome to New Delhi subway! I will be your supervisor. Let's start your first run. Get to\u00A0Mundka\u00A0station and stop the train correctly.");

                parts[2] = new List<string>();
                parts[2].Add("Passengers\u00A0aboard! Now, can you get to the next station at full speed and stop correctly? Go to Rajdhani Park and stop at the spot.");

                parts[3] = new List<string>();
                parts[3].Add("Pretty good. Let's see if can get to the next station in time. You have 5 minutes to get to\u00A0Udyog\u00A0Nagar.");

                parts[4] = new List<string>();
                parts[4].Add("Alright, now drive to\u00A0Paschim\u00A0Vihar East station with all stops. Time to apply all your skills!");

                parts[5] = new List<string>();
                parts[5].Add("Practice makes perfect — do another run to Shivaji Park with all stops.");

                parts[6] = new List<string>();
                parts[6].Add("Thrice is nice — one more run to\u00A0Satguru\u00A0Ramsingh\u00A0Marg\u00A0station with all stops.");

                parts[7] = new List<string>();
                parts[7].Add("Enough with\u00A0exercises, let's get to real job. Drive to\u00A0Kirti\u00A0Nagar\u00A0at 50\u00A0kmph\u00A0and stop at the spot.");

                parts[8] = new List<string>();
                parts[8].Add("That was easy. Stay focused! Get to Ashok Park Main in 10 minutes.");

                parts[9] = new List<string>();
                parts[9].Add("Good timing, we are on\u00A0schedule. Now go to Shivaji Park with all stops, you know the drill.");

                parts[10] = new List<string>();
                parts[10].Add("We are on the clock! Go to Punjabi Babh East in 2 minutes.");

                parts[11] = new List<string>();
                parts[11].Add("Coffee break is over, back to driving! Get Rajdhani Park ASAP and stop at the spot.");

                parts[12] = new List<string>();
                parts[12].Add("Stick to the\u00A0schedule! You have 10 minutes to get to\u00A0Paschim\u00A0Vihar West.");

                parts[13] = new List<string>();
                parts[13].Add("You're doing good, keep it that way! Now do a casual passenger run with all stop. Shouldn't be a problem.");

                parts[14] = new List<string>();
                parts[14].Add("You have 2 minutes to get to\u00A0Nangoli\u00A0staion. Keep clam and drive, you can do it! ");

                parts[15] = new List<string>();
                parts[15].Add("Almost there! Speed up and get to\u00A0Peera\u00A0Garhi\u00A0and stop at the spot and\u00A0your\u00A0day is done!");
                break;

             case 2:
                parts[0] = new List<string>();
                parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
                parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
                parts[0].Add("Turn up the speed lever to start moving.");
                parts[0].Add("To stop the train - just turn down the speed lever.");
                parts[0].Add("And then turn up the brake lever");
                parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
                parts[0].Add("This button opens and closes the doors.");
                parts[0].Add("Now, turn up the left lever and start moving. Good luck!");

                    parts[1] = new List<string>();
                    parts[1].Add("Welcome to Mumbai! You have a solid performance in New Delhi. For starters, get familiar with the line, drive to\u00A0Andheri\u00A0with all stops.");

                    parts[2] = new List<string>();
                    parts[2].Add("How do you like our line? Good, speed up now and get to D N\u00A0Nagar\u00A0as fast as possible. Don't miss the spot!");

                    parts[3] = new List<string>();
                    parts[3].Add("Do not slow down now! Get to Airport Road in 3 minutes.");

                    parts[4] = new List<string>();
                    parts[4].Add("That was some really fast driving! Now go to Saki\u00A0Naka\u00A0with all stops. No hurry, we are on schedule.");

                    parts[5] = new List<string>();
                    parts[5].Add("Rush to\u00A0Marol\u00A0Naka\u00A0and don't miss the spot! Schedules are tight here, aren't they?");

                    parts[6] = new List<string>();
                    parts[6].Add("Go to\u00A0Jagruti\u00A0Nagar\u00A0with all stops. A few peaceful minutes to enjoy…");

                    parts[7] = new List<string>();
                    parts[7].Add("Here we have to rush again! Drive to\u00A0Marol\u00A0Naka, you have 7 minutes. Plenty of time, huh?");

                    parts[8] = new List<string>();
                    parts[8].Add("Good! Now get to Airport Road in 8 minutes. I once knew a guy who could do it in 3 though…");

                    parts[9] = new List<string>();
                    parts[9].Add("This rush hour is almost over! Get to\u00A0Marol\u00A0Naka\u00A0as fast as possible and stop at marked area.");

                    parts[10] = new List<string>();
                    parts[10].Add("You have handled it all well! Take a breath and just go to\u00A0Marol\u00A0Naka\u00A0with all stops.");

                    parts[11] = new List<string>();
                    parts[11].Add("Get to\u00A0Marol\u00A0Naka\u00A0in 9 minutes. Last time we had to do it in 4, shouldn't be a problem now at all.");

                    parts[12] = new List<string>();
                    parts[12].Add("A little shift in schedule! Get used to it, it happens quite a lot. You have 6 minutes to get to\u00A0Asalpha\u00A0station.");

                    parts[13] = new List<string>();
                    parts[13].Add("Go to\u00A0Ghatkopar\u00A0with all stops. That's quite a joyride for you, isn't it?");

                    parts[14] = new List<string>();
                    parts[14].Add("Passenger flow is low at this part of the day. Go to Saki\u00A0Naka\u00A0with all stops.");

                    parts[15] = new List<string>();
                    parts[15].Add("Gather full speed and stop at\u00A0Jagruti\u00A0Nagar, don't miss the spot! That's a good way to end the day, isn't it?");
                    break;

                case 3:
                    parts[0] = new List<string>();
                    parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
                    parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
                    parts[0].Add("Turn up the speed lever to start moving.");
                    parts[0].Add("To stop the train - just turn down the speed lever.");
                    parts[0].Add("And then turn up the brake lever");
                    parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
                    parts[0].Add("This button opens and closes the doors.");
                    parts[0].Add("Now, turn up the left lever and start moving. Good luck!");

                    parts[1] = new List<string>();
                    parts[1].Add("Welcome to the Red Line of New Delhi! Last two lines were a walk in park, this one is going to be tough! Can you handle it?\u00A0First\u00A0gather\u00A0maximum\u00A0speed and stop at\u00A0Rithala.");

                    parts[2] = new List<string>();
                    parts[2].Add("Passengers are many and demanding here! Can you drive to Netaji Subhash Place with all stops and no complaints?");

                    parts[3] = new List<string>();
                    parts[3].Add("We need more speed! Go on 80\u00A0kmph\u00A0to Rohini East, but don't miss the spot.");

                    parts[4] = new List<string>();
                    parts[4].Add("Good, but how long can you keep this tempo? Go to\u00A0Kanhiya\u00A0Nagar\u00A0with all stops.");

                    parts[5] = new List<string>();
                    parts[5].Add("Passengers seem pleased. Good job, now go to\u00A0Pratap\u00A0Nagar, with all stops and keep everyone happy.");

                    parts[6] = new List<string>();
                    parts[6].Add("Keep the speedometer arrow at the red line! Go to Kohal Enclave at 80\u00A0kmph\u00A0and don't miss the spot.");

                    parts[7] = new List<string>();
                    parts[7].Add("Impressive, you are no longer a green rookie from Green Line. Go to Shastri Park with all stops, I bet that's piece of a cake for you.");

                    parts[8] = new List<string>();
                    parts[8].Add("Rush hour\u00A0schedule\u00A0is in effect! Buckle up and get to Pul\u00A0Bangash\u00A0in 3 minutes.");

                    parts[9] = new List<string>();
                    parts[9].Add("Good, now go to\u00A0Seelampur, you have 4 minutes.");

                    parts[10] = new List<string>();
                    parts[10].Add("Make haste! Go to Welcome station on 90\u00A0kmph, and stop at marked area.");

                    parts[11] = new List<string>();
                    parts[11].Add("I bet you've broke a sweat, haven't you? Anyway, we are on\u00A0schedule\u00A0and can relax a bit. Go to Shastri Park with all stops.");

                    parts[12] = new List<string>();
                    parts[12].Add("Speed it up! According to schedule, now you should go to Mansarovar Park on 90\u00A0kmph\u00A0to keep up.");

                    parts[13] = new List<string>();
                    parts[13].Add("And the worst is behind! That was quite proficient of you, now we can go back to regular driving. Go to Pul\u00A0Bangash\u00A0with all stops.");

                    parts[14] = new List<string>();
                    parts[14].Add("Go from Rohini East to\u00A0Pratap\u00A0Nagar\u00A0with all stops, one last casual run.");

                    parts[15] = new List<string>();
                    parts[15].Add("Pleasure working with you! Now go to\u00A0Jhilmil\u00A0on 90\u00A0kmph\u00A0and stop this train like a boss you are.");
                    break;

                case 4:
                    parts[0] = new List<string>();
                    parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
                    parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
                    parts[0].Add("Turn up the speed lever to start moving.");
                    parts[0].Add("To stop the train - just turn down the speed lever.");
                    parts[0].Add("And then turn up the brake lever");
                    parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
                    parts[0].Add("This button opens and closes the doors.");
                    parts[0].Add("Now, turn up the left lever and start moving. Good luck!");

                    parts[1] = new List<string>();
                    parts[1].Add("Rush hour schedule shift! Just about time.");

                    parts[2] = new List<string>();
                    parts[2].Add("That was close. How about a little warm-up? Go to Embankment with all stops.");

                    parts[3] = new List<string>();
                    parts[3].Add("Go from Monument to Temple with all stops. That's so easy even I could do it.");

                    parts[4] = new List<string>();
                    parts[4].Add("Control wants you at St. James's Park. Speed up to 100 kmph and get there fast.");

                    parts[5] = new List<string>();
                    parts[5].Add("From here we go as usual. Drive to Cannon Street with all stops.");

                    parts[6] = new List<string>();
                    parts[6].Add("Ah, this peaceful part of the day with no rush. Go to Tower Hill with all stops.");

                    parts[7] = new List<string>();
                    parts[7].Add("Fancy another brake test? Of course, you do. Victoria is the place, 100 kmph will do.");

                    parts[8] = new List<string>();
                    parts[8].Add("Rush hour schedule shift! Just about time. Get to Cannon Street as fast as possible, don't miss the stop.");

                    parts[9] = new List<string>();
                    parts[9].Add("It' going to be tough today! You've got 1 minute to get to Tower Hill, hurry!");

                    parts[10] = new List<string>();
                    parts[10].Add("You pulled it off! It ain't over though. 3 minutes to get to Westminster, go go go!");

                    parts[11] = new List<string>();
                    parts[11].Add("Nice! Now speed up to 110 kmph and you should reach South Kensington on time. Don't miss the stop!");

                    parts[12] = new List<string>();
                    parts[12].Add("Looks like you can make this run perfectly! Don't relax, the schedule is still tight. Get to Liverpool Street in 4 minutes.");

                    parts[13] = new List<string>();
                    parts[13].Add("Now to the Manshion House in 8 minutes.");

                    parts[14] = new List<string>();
                    parts[14].Add("One last push! Speed up to 110 kmph and get to Notting Hill Gate as fast as possible and stop at the marked area.");

                    parts[15] = new List<string>();
                    parts[15].Add("That was one wild race! I bet you've earned a rise. No go to Temple with all stops and the day is done. ");
                    break;

                case 5:
                    parts[0] = new List<string>();
                    parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
                    parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
                    parts[0].Add("Turn up the speed lever to start moving.");
                    parts[0].Add("To stop the train - just turn down the speed lever.");
                    parts[0].Add("And then turn up the brake lever");
                    parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
                    parts[0].Add("This button opens and closes the doors.");
                    parts[0].Add("Now, turn up the left lever and start moving. Good luck!");

                    parts[1] = new List<string>();
                    parts[1].Add("Your last shift as a rookie! No better place like Paris for that. From La Défense to La Seine in 1 minute for starters.");

                    parts[2] = new List<string>();
                    parts[2].Add("Do you love bake tests as I do, rookie? Let’s do one at Pont de Neuilly. 80 kmph this time, and stop at marked area.");

                    parts[3] = new List<string>();
                    parts[3].Add("That went well. Let’s catch up with schedule. Reach Maillot in 1 minute.");

                    parts[4] = new List<string>();
                    parts[4].Add("To routine part then. Do a couple of routes. From La Seine to Maillot with all stops...");

                    parts[5] = new List<string>();
                    parts[5].Add("...and from Argentine to Concorde, all stops as well.");

                    parts[6] = new List<string>();
                    parts[6].Add("Man, schedules are tight here. Go to the George V station, and fast.");

                    parts[7] = new List<string>();
                    parts[7].Add(" Looks like we’ve won some time for… a brake test! Tuileries station, 80 kmph, stop at marked area.");

                    parts[8] = new List<string>();
                    parts[8].Add("Oh boy, we’re behind schedule again. To Bastille! Faster, we don’t have much time.");

                    parts[9] = new List<string>();
                    parts[9].Add("Excellent. One more route and we’re done for tonight. From Champs-Élysées to Gare de Lyon with all stops.");

                    parts[10] = new List<string>();
                    parts[10].Add("End you shift in time, and you’ll officially become a no-rookie! From Porte de Vincennes to Saint-Mandé, go!");
                    break;
            }

        // Init ends by showing the first page, so calling Init is enough to start the panel.
        ShowText();
    }

    public void ShowText()
    {
        // Level 0 shows no panel at all and resumes play at once.
        if(StaticData.CurrentLevel == 0)
        {
            MainController.Instance.Resume();
            return;
        }

        gameObject.SetActive(true);
        // Copied here so the value stays fixed for this showing, even after Click saves a change
        // to the stored flag.
        first_time = StaticData.first_time;
        // A first run shows the onboarding list whatever the level; otherwise the list for the
        // current level is shown, so level 4 shows parts[4].
        lvl = first_time ? 0 : StaticData.CurrentLevel;
        part = 0;
        // Shows the page whole, without the typing effect of showText.
        _showText();

        // Always names the current level, even while the onboarding list is on screen.
        missionLabel.text = "Mission " + StaticData.CurrentLevel.ToString();
    }

    IEnumerator showText()
    {
        label.text = string.Empty;
        // Blocks Click until the reveal below has finished.
        can_click = false;
        string message = parts[lvl][part];
        // Reveals three characters per frame: for a 10-character message the lengths shown are 1,
        // 4, 7 and 10.
        for (int i = 0; i < message.Length; i+=3)
        {
            // The clamp keeps the length inside the message.
            int len = Mathf.Clamp(i + 1, 0, message.Length);

            label.text = message.Substring(0, len);
            yield return null;
        }

        // Clicks are accepted again only after the reveal ends.
        can_click = true;
    }
    void _showText()
    {
        // Unlike showText, this sets the text at once and leaves can_click unchanged.
        var message = parts[lvl][part];
        label.text = message;
    }

    public void Click()
    {
        // Clicks are ignored while showText is revealing text.
        if (!can_click) return;

        // Moving past the last page is detected just below by comparing with the list's count.
        part++;

        // Reaching the page count means the current list is done.
        if(part == parts[lvl].Count)
        {
            // Clearing and saving the stored flag means the onboarding list appears only once
            // across sessions.
            if(first_time)
            {
                StaticData.first_time = false;
                StaticData.Save();
            }

            // After onboarding, the panel goes on to the briefing in entry 1.
            if (first_time && StaticData.CurrentLevel > 0)
            {
                lvl = 1;
                part = 0;
                _showText();
                // Clearing the local copy makes the end of the next list close the panel instead
                // of coming back here.
                first_time = false;
                return;
            }

            // Closing the panel and resuming play ends the briefing.
            gameObject.SetActive(false);
            MainController.Instance.Resume();
            return;
        }
        // Otherwise the next page replaces the current one.
        _showText();
    }

}
