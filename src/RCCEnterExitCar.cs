using System.Collections;
using UnityEngine;

/// <summary>
/// On the first car of each train: switches the player between driving and walking. Getting out
/// puts the walker at MainController.currentGetOutPosition and hides the train UI; getting back
/// in hides the walker and shows the train UI again.
/// </summary>
public class RCCEnterExitCar : MonoBehaviour
{
    public IEnumerator Act(GameObject player)
    {
        MainController mc = MainController.Instance;

        if (mc.onFoot)
        {
            foreach (GameObject ui in mc.trainUi)
                ui.SetActive(true);
            mc.onFoot = false;
            // Last, because hiding the walker also stops the coroutine that runs this.
            player.SetActive(false);
        }
        else
        {
            player.transform.position = mc.currentGetOutPosition.position;
            player.transform.rotation = mc.currentGetOutPosition.rotation;
            foreach (GameObject ui in mc.trainUi)
                ui.SetActive(false);
            mc.onFoot = true;
            player.SetActive(true);
        }
        yield break;
    }
}
