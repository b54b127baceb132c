/*
 * Records a gift sent to a receiver id, with the send time as a long. update copies only DateSent
 * from another record.
 */
namespace data
{
    public class SentGiftData
    {
        public SentGiftData() { }

        public SentGiftData(string pReseiverId, long pDateSent)
        {
            ReceiverId = pReseiverId;
            DateSent = pDateSent;
        }

        public int Id { get; set; }
        public string ReceiverId { get; set; }
        public long DateSent { get; set; }


        public void update(SentGiftData curData)
        {
            DateSent = curData.DateSent;
        }
    }
}
