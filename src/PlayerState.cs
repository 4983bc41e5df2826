/// <summary>
/// Holds one player's ID, name and score; GameManager logs each through ToString when a player list
/// arrives.
/// </summary>
public class PlayerState
{
    public string ID { get; set; }
    public string Name { get; set; }
    public int Score { get; set; }

    public override string ToString()
    {
        return string.Format("[PlayerState: ID={0}, Name={1}, Score={2}]", ID, Name, Score);
    }
}
