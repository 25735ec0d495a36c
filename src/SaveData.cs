/*
 * Holds the saved game state that is serialized through JsonUtility: whether a rebirth is
 * underway, the current floor index, the player parameters, a user id and the last save time. New
 * data comes from CreateInitial, since the constructor is private.
 */
using UnityEngine;
using System;

[Serializable]
public class SaveData
{
    [SerializeField] bool isRebirthing;
    [SerializeField] string lastUpdated;
    [SerializeField] int floorIndex;
    [SerializeField] PlayerParameter playerParameter;
    [SerializeField] string userId;

    private SaveData()
    {
    }

    public bool IsRebirthing
    {
        get
        {
            return this.isRebirthing;
        }
        set
        {
            this.isRebirthing = value;
        }
    }

    public DateTime LastUpdated
    {
        get
        {
            // The string is written in round-trip format and parsed with RoundtripKind, so the
            // DateTime keeps its Kind.
            return DateTime.Parse(lastUpdated, null, System.Globalization.DateTimeStyles.RoundtripKind);
        }
        set
        {
            this.lastUpdated = value.ToString("o");
        }
    }

    public int FloorIndex
    {
        get
        {
            return this.floorIndex;
        }
    }

    public PlayerParameter PlayerParameter {
        get {
            return this.playerParameter;
        }
    }

    public string UserId
    {
        get
        {
            return userId;
        }
    }

    /// <summary>
    /// Each call makes a new random user id and starts at floor 0 with initial player parameters.
    /// </summary>
    public static SaveData CreateInitial()
    {
        return new SaveData
        {
            isRebirthing = false,
            playerParameter = PlayerParameter.CreateInitial(),
            floorIndex = 0,
            lastUpdated = DateTime.Now.ToString("o"),
            userId = System.Guid.NewGuid().ToString()
        };
    }

    public void UpdatePlayerParameter(PlayerParameter playerParameter) {
        this.playerParameter = playerParameter;
    }

    public void IncrementFloorIndex() {
        this.floorIndex++;
    }

    public void ReserFloorIndex() {
        this.floorIndex = 0;
    }
}
