/*
 * Maps each power-up's saved level to its tuning values. The inspector lists hold the per-level
 * PowerUpSettings, one list per kind, while the current level of each kind lives as an index in
 * the shared GameSettings data.powerups array. Every lookup first scans that array for the entry
 * whose powerup equals the requested type, then picks a list by the type's integer value from 0 to
 * 8. LevelUp advances that index in the shared data, and the two count methods compare summed
 * indices against the total number of list entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpManager : Singleton<PowerUpManager>
{
    #region Public Fields

    /// <summary>
    /// Each list holds one power-up's levels in order; the index stored for that power-up in
    /// GameSettings data selects the current entry, so index 0 is the starting level and Count
    /// minus one is the highest.
    /// </summary>
    public List<PowerUpSettings> SniperSlowdownSettings;
    public List<PowerUpSettings> CarsSlowdownSettings;
    public List<PowerUpSettings> BarrelSlowdownSettings;
    public List<PowerUpSettings> BombMalfunctionSettings;
    public List<PowerUpSettings> FasterDefusSettings;
    public List<PowerUpSettings> MoreMoneyCoinsSettings;
    public List<PowerUpSettings> MoreTimeCoinsSettings;
    public List<PowerUpSettings> MagnetSettings;
    public List<PowerUpSettings> GrenadierSlowdownSettings;
    public List<PowerUpSettings> FuseTimeBonusSettings;

    #endregion Public Fields

    #region Functions

    /// <summary>
    /// Stores this component as the singleton instance when Unity wakes it, which happens before
    /// any Start call.
    /// </summary>
    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reads the value field of the current level's settings: it takes the first powerups entry
    /// whose powerup equals type and indexes the matching list with that entry's index. With no
    /// matching entry, or a type whose integer value is outside 0 to 8, the result is 1f.
    /// </summary>
    public float GetPowerUpValue(PowerUp type)
    {
        float value = 1f;

        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                // The switch maps the enum's integer value to a list, so the order of these cases
                // has to follow the order of the PowerUp enum.
                switch ((int)type)
                {
                    case 0:
                        value = SniperSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;

                    case 1:
                        value = CarsSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;

                    case 2:
                        value = BarrelSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;

                    case 3:
                        value = BombMalfunctionSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;

                    case 4:
                        value = FasterDefusSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;

                    case 5:
                        value = MoreMoneyCoinsSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;

                    case 6:
                        value = MoreTimeCoinsSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;

                    case 7:
                        value = MagnetSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;

                    case 8:
                        value = GrenadierSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                }

                // The first matching entry decides the result; later entries of the same type are
                // never read.
                return value;
            }
        }

        return 1f;
    }

    /// <summary>
    /// Same lookup as GetPowerUpValue but reads range, and gives 0f when the type has no stored
    /// entry or falls outside cases 0 to 8.
    /// </summary>
    public float GetPowerUpRange(PowerUp type)
    {
        float value = 0f;

        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                switch ((int)type)
                {
                    case 0:
                        value = SniperSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;

                    case 1:
                        value = CarsSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;

                    case 2:
                        value = BarrelSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;

                    case 3:
                        value = BombMalfunctionSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;

                    case 4:
                        value = FasterDefusSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;

                    case 5:
                        value = MoreMoneyCoinsSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;

                    case 6:
                        value = MoreTimeCoinsSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;

                    case 7:
                        value = MagnetSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;

                    case 8:
                        value = GrenadierSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                }

                return value;
            }
        }

        return 0f;
    }

    /// <summary>
    /// Raises a power-up one level by incrementing its index in the shared data, but only while a
    /// next entry exists: with a 3-level list, index 1 becomes 2 because 3 &gt; 2, while at index 2
    /// the check 3 &gt; 3 fails. Nothing is saved here.
    /// </summary>
    public bool LevelUp(PowerUp type)
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
                {
                    switch ((int)type)
                    {
                        case 0:
                            if (SniperSlowdownSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            // Each break only leaves the switch, so the loop goes on checking
                            // later entries of the powerups array.
                            break;

                        case 1:
                            if (CarsSlowdownSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;

                        case 2:
                            if (BarrelSlowdownSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;

                        case 3:
                            if (BombMalfunctionSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;

                        case 4:
                            if (FasterDefusSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;

                        case 5:
                            if (MoreMoneyCoinsSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;

                        case 6:
                            if (MoreTimeCoinsSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;

                        case 7:
                            if (MagnetSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;

                        case 8:
                            if (GrenadierSlowdownSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                    }
                }
            }
        }

        // Reached when no entry matches the type, when the type is outside 0 to 8, or when the
        // matched power-up is already at its last level.
        return false;
    }

    /// <summary>
    /// Counts every level-up that can exist: the sum of all list lengths minus one per stored
    /// entry, since each entry starts at index 0. With ten entries and four levels per list, 40 -
    /// 10 = 30.
    /// </summary>
    public int GetAllPowerUpsCount()
    {
        int count = -Singleton<GameSettings>.Instance.data.powerups.Length;
        count += SniperSlowdownSettings.Count;
        count += CarsSlowdownSettings.Count;
        count += BarrelSlowdownSettings.Count;
        count += BombMalfunctionSettings.Count;
        count += FasterDefusSettings.Count;
        count += MoreMoneyCoinsSettings.Count;
        count += MoreTimeCoinsSettings.Count;
        count += MagnetSettings.Count;
        count += GrenadierSlowdownSettings.Count;
        count += FuseTimeBonusSettings.Count;
        return count;
    }

    /// <summary>
    /// Returns the number of already boughtPowerups
    /// </summary>
    public int GetBoughtPowerUpsCount()
    {
        // Each index equals the number of level-ups taken for that power-up, so the sum can be
        // compared with GetAllPowerUpsCount; with every index at 3 across ten entries it reaches
        // 30.
        int count = 0;
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            count += Singleton<GameSettings>.Instance.data.powerups[i].index;
        }
        return count;
    }

    /// <summary>
    /// Returns the first stored entry for the type, or a new default SL_PowerUps when the data
    /// holds none.
    /// </summary>
    public SL_PowerUps GetPowerUpData(PowerUp type)
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                return Singleton<GameSettings>.Instance.data.powerups[i];
            }
        }

        return new SL_PowerUps();
    }

    /// <summary>
    /// Returns the settings at a given level rather than the current one; level is not checked, so
    /// a value outside the list's range makes the List indexer throw ArgumentOutOfRangeException.
    /// </summary>
    public PowerUpSettings GetPowerUpSettings(PowerUp type, int level)
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                switch ((int)type)
                {
                    case 0:
                        return SniperSlowdownSettings[level];

                    case 1:
                        return CarsSlowdownSettings[level];

                    case 2:
                        return BarrelSlowdownSettings[level];

                    case 3:
                        return BombMalfunctionSettings[level];

                    case 4:
                        return FasterDefusSettings[level];

                    case 5:
                        return MoreMoneyCoinsSettings[level];

                    case 6:
                        return MoreTimeCoinsSettings[level];

                    case 7:
                        return MagnetSettings[level];

                    case 8:
                        return GrenadierSlowdownSettings[level];
                }
            }
        }

        // Without a stored entry for the type, or for a type outside 0 to 8, the Sniper slowdown
        // list is read at that level.
        return SniperSlowdownSettings[level];
    }
    #endregion Functions
}
