/*
 * Wraps a QuestAttributes definition with runtime state: done, completed and active flags set by
 * callers, and an unlockTime where only exactly 0 counts as unlocked.
 */
using UnityEngine;

public class Quest 
{

    #region Types 

	[System.Serializable]
	public enum Type
	{
        /// <summary>
        /// None takes -1 so that Moves starts the counted values at 0.
        /// </summary>
        None = -1,

		Moves, 
		MovesOneGame,
		DefuseOneGame,
		MetSnipers,
		MetGrenadiers, 
		Highscore,
		CarHit, 
		WaterHit, 
		SniperHit, 
		ExplosionHit,
		MinigameSuccess, 
		BuyEMP,
        SaveOrBuyMoney
	}

    #endregion

    #region QuestAttributes

   public Quest(QuestAttributes questAttributes)
    {
        this.QuestAttributes = questAttributes;
        this.IsCompleted = false;
        this.IsActive = false;
        this.IsDone = false;
        // A new quest starts at -1, so IsUnlocked stays false until something sets unlockTime to
        // 0.
        this.unlockTime = -1;
    }

    public QuestAttributes QuestAttributes { get; set; }

    #endregion

    #region Properties

    public bool IsDone { get; set; }

    public bool IsCompleted {get;set;}
    
    public bool IsActive {get;set;}

    public bool IsUnlocked
    {
        get
        {
            if (unlockTime == 0)
                return true;
            else                
                return false;
        }
    }

    public long unlockTime { get; set; }

    #endregion

    #region Getter

    /// <summary>
    /// Hides object.GetType when called through a Quest reference, returning the quest's kind;
    /// through an object reference the runtime System.Type is returned.
    /// </summary>
    public Quest.Type GetType()
    {
        return this.QuestAttributes.type;
    }   

    #endregion
}
