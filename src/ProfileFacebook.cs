/*
 * Plain data holder for a profile's Facebook ID, email and reference number.
 */
namespace MeldeTia
{
    public class ProfileFacebook
    {
		public string faceID { get; set;}
		public string email { get; set; }
		public string noReferencia { get; set; }
    }
}
