/*
 * Flat customer record that is serialized as the JSON body of register and update requests and
 * read back from the customer lookup. Newtonsoft.Json matches these properties to JSON fields by
 * name, so renaming one changes the wire format.
 */
using System;

namespace MeldeTia
{
    public class User
    {
        public User()
        {

        }

        public Int32 idCustom { get; set; }
		public String name { get; set; }
		public String lastname { get; set; }
		public String phone { get; set; }
		public String street { get; set; }
		public Int32 intNum { get; set; }
		public String extNum { get; set; }
        public String colony { get; set; }
        public String cp { get; set; }
        public Int32 qualification { get; set; }
        public String user { get; set; }
        public String password { get; set; }
        public String email { get; set; }
        public Int64 faceId { get; set; }
        public String lastUpdate { get; set; }
		public String lastUser { get; set; }
        public String photoURI { get; set; }
        public String gender { get; set; }
    }
}
