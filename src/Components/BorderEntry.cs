/*
 * Entry subclass whose empty constructor adds no behavior of its own.
 */
using Xamarin.Forms;

namespace MeldeTia.Components {
	public class BorderEntry : Entry {
		public BorderEntry() {

		}
	}
}
