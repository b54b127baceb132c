namespace data
{
    /// <summary>
    /// One page of the old tutorial, shown at the player level it names.
    /// </summary>
    public class OldTutorialData
    {
        public int id;
        public int level;
        public string description;
    }
}
