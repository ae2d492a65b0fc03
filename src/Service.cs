/*
 * Holds one service record's display fields: names and photo URLs for the salon and associated,
 * customer name, service and folio numbers, date, description, price as text and a numeric status.
 */
using System;

namespace MeldeTia
{
    public class Service
    {
        public Service()
        { }

        public string customName { get; set; }
		public string noService { get; set; }
		public DateTime date { get; set; }
		public string noFolio { get; set; }
		public string description { get; set; }
		public string price { get; set; }
		public int status { get; set; }
		public string salonName { get; set; }
		public string urlPhotoSalon { get; set; }
		public string associatedName { get; set; }
		public string urlPhotoAssociated { get; set; }
	}
}
