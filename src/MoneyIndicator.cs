/*
 * Holds an integer amount and rewrites the label text each time it is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyIndicator : MonoBehaviour
{
    public Text label;
    int money;
    public int Money
    {
        get { return money; }
        set
        {
            money = value;
            label.text = value.ToString();
        }
    }
}
