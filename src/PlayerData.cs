/*
 * The Currency PlayerPrefs key holds the currency; adding reads it, sums and saves.
 */
using UnityEngine;

public static class PlayerData
{
    public static void AddCurrency(int amount)
    {
        PlayerPrefs.SetInt("Currency", GetCurrency() + amount);
    }

    public static int GetCurrency()
    {
        return PlayerPrefs.GetInt("Currency");
    }
}
