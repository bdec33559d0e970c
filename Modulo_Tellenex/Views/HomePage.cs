namespace Modulo_Tellenex.Views
{
	/// <summary>
	/// The kinds of listing a home button opens; HomeButton.PagePlantilla reads 0 as the content
	/// listing and 1 as the folder listing.
	/// </summary>
	public class HomePage
	{
		public enum Template
		{
			Grid,
			List
		}
	}
}
