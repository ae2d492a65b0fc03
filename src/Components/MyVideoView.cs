/*
 * Xamarin.Forms view holding a bindable FileSource string, empty by default, and a stop hook that
 * callers assign; Stop runs StopAction when one is set.
 */
using System;
using Xamarin.Forms;

namespace MeldeTia.Components {
	public class MyVideoView : View {
		public Action StopAction;

		public static readonly BindableProperty FileSourceProperty =
			BindableProperty.Create<MyVideoView, string>(p => p.FileSource, string.Empty, BindingMode.OneWay);

		public string FileSource { 
			get { return (string)GetValue(FileSourceProperty); }
			set { SetValue(FileSourceProperty, value); }
		}


		public MyVideoView () {
		}

		/// <summary>
		/// Does nothing if no StopAction has been assigned.
		/// </summary>
		public void Stop() {
			if (StopAction != null) {
				StopAction();
			}
		}
	}
}
