/*
 * Plain data holder for one stored payment card, with ids, number, expiry, CVV, a numeric status
 * and last-change fields, all settable without checks.
 */
namespace MeldeTia
{
    public class CreditCard
    {
        public CreditCard()
        {
        }

        public int cardId { get; set; }
        public int customId { get; set; }
        public string cardNum { get; set; }
        public string expDate { get; set; }
        public string cvv { get; set; }
        public int status { get; set; }
        public string lastUpdate { get; set; }
        public string lastUser { get; set; }
        public string type { get; set; }
    }
}
