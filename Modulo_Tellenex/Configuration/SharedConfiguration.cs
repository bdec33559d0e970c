/*
 * Keeps one lazily created settings object that holds the app-wide push switch, with a JSON round
 * trip so it can be saved and restored.
 */
using Modulo_Tellenex.Controllers;
using Newtonsoft.Json.Linq;
using Xamarin.Auth;
using Xamarin.Forms;

namespace Modulo_Tellenex.Configuration
{
	class SharedConfiguration
	{
		public SharedConfiguration()
		{
		}

		static SharedConfiguration current;
		internal static SharedConfiguration Current
		{
			get
			{
				// Created on first read; assigning Current replaces it.
				current = current ?? new SharedConfiguration(); 
				return current;
			}
			set
			{
				current = value;
			}
		}

		bool enablePushNotifications = true;
		public bool EnablePushNotifications
		{
			get
			{
				return enablePushNotifications;
			}

			set
			{
				enablePushNotifications = value;
			}
		}

		// Métodos json
		public string ToJson()
		{
			return JObject.FromObject(this).ToString();
		}
		/// <summary>
		/// Parses into a temporary instance and copies only the flag, so existing references to
		/// this object stay valid. If the JSON omits the property, the temporary instance keeps its
		/// initializer value of true, and true is copied.
		/// </summary>
		public void LoadFromJson(string json)
		{
			var config = JObject.Parse(json).ToObject<SharedConfiguration>();
			this.enablePushNotifications = config.EnablePushNotifications;
		}
	}
}
