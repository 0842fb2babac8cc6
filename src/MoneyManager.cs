/*
 * Keeps the world's cash and gold totals, which change only through messages carrying a double,
 * and turns amounts into short text. The listeners are added in OnEnable and removed in OnDisable,
 * so changes sent while it is disabled are missed.
 */
using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// The world's cash and gold. Money changes come as messages with a double.
/// </summary>
public class MoneyManager : MonoBehaviour
{
    public string worldName;
    public double totalMoney;
    public double totalGold;

    private string[] units = { "", "K", "M", "B", "T", "aa", "bb", "cc", "dd", "ee" };

    void OnEnable()
    {
        MessageDispatcher.AddListener("OnIncrementMoney", OnIncrementMoney, true);
        MessageDispatcher.AddListener("OnDicrementMoney", OnDicrementMoney, true);
        MessageDispatcher.AddListener("OnIncrementGold", OnIncrementGold, true);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnIncrementMoney", OnIncrementMoney, true);
        MessageDispatcher.RemoveListener("OnDicrementMoney", OnDicrementMoney, true);
        MessageDispatcher.RemoveListener("OnIncrementGold", OnIncrementGold, true);
    }

    void OnIncrementMoney(IMessage rMessage)
    {
        // The data must be a boxed double: an int such as 0 or 3 makes this cast throw, so "send
        // OnIncrementMoney double 50" works and "int 50" does not.
        totalMoney += (double)rMessage.Data;
    }

    void OnDicrementMoney(IMessage rMessage)
    {
        totalMoney -= (double)rMessage.Data;
    }

    void OnIncrementGold(IMessage rMessage)
    {
        totalGold += (double)rMessage.Data;
    }

    /// <summary>
    /// Short money text: thousands steps with a unit, at most two decimals (1500 gives 1.5K).
    /// </summary>
    public string GetStringForValue(double value)
    {
        int unit = 0;
        // Each step divides by 1000 and moves one unit on: 1500 gives 1.5K and 2000000 gives 2M;
        // from "ee" on, no more division is done.
        while (System.Math.Abs(value) >= 1000 && unit < units.Length - 1)
        {
            value /= 1000;
            unit++;
        }
        // "0.##" drops trailing zeros, so 1.50 prints as 1.5; the decimal mark follows the current
        // culture.
        return value.ToString("0.##") + units[unit];
    }

    public string GetStringForValueNumbers(double value)
    {
        return GetStringForValue(value);
    }
}
