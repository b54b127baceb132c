namespace data
{
    /// <summary>
    /// A message of the user's inbox; extra holds what the sender attached, e.g. the clan of an
    /// invitation.
    /// </summary>
    public class MessageLogData
    {
        public string id;
        public Extra extra = new Extra();

        public class Extra
        {
            public string clanId;
        }
    }
}
