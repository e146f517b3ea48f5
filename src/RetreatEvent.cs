/// <summary>
/// Retreat event
/// </summary>
public class RetreatEvent : ReplayEvent
{

    public RetreatEvent() : base()
    {
        // Nothing to do here
    }

    /// <summary>
    /// Builds the event from saved data; ReplayRecord.Load calls this constructor by reflection.
    /// </summary>
    public RetreatEvent(JSONObject data)
    {
        Load(data);
    }


    #region ReplayEvent overrides

    /// <summary>
    /// Has no effect when replayed; it only marks the point where the battle ended.
    /// </summary>
    public override void Execute()
    {
        // Do nothing, it's a flag telling the replay has ended
    }

    public override string DebugPrint()
    {
        return this.GetType() + "[ ]: ";
    }

    #endregion ReplayEvent overrides

}
