/*
 * A menu row with an icon label and a text label that runs an action when tapped. Each property
 * setter stores its value and calls Init, which refreshes the labels.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Modulo_GalvaTor.Configuration;

namespace Modulo_GalvaTor.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MasterButton : ContentView
	{
		private string text  = "";
		private string icon  = "";
		private Action action = null;

		public string Text
		{
			get { return text; }
			set
			{ 
				text = value; 
				Init (); 
			}
		} 
		public string Icon
		{
			get { return icon; }
			set 
			{ 
				icon = value; 
				Init (); 
			}
		} 
		public Action Action
		{
			get { return action; }
			set 
			{ 
				action = value; 
				Init (); 
			}
		}

		public MasterButton ()
		{
			InitializeComponent ();
			// Scales the icon font set in XAML by 1.5, so a size of 14 becomes 21.
			_icon.FontSize *= 1.5;
			Init ();
			InitStyle ();
		}

		public MasterButton (string text, string icon, Action action)
		{
			// Fields are assigned directly rather than through the setters. The setters call Init,
			// which needs the labels that InitializeComponent creates.
			this.text   = text;
			this.icon   = icon;
			this.action = action;

			InitializeComponent ();
			_icon.FontSize *= 1.5;
			Init ();
		}

		internal void Init()
		{
			_icon.Text = icon;
			_text.Text = text;

			// A non-null action is wrapped in a Command on a tap recognizer on the whole grid.
			if (action != null)
				_grid.GestureRecognizers.Add(new TapGestureRecognizer{Command = new Command(action)});
		}

		private void InitStyle()
		{
			_icon.TextColor = Configuration.Style.ColorMasterText;
			_text.TextColor = Configuration.Style.ColorMasterText;
		}
	}
}
