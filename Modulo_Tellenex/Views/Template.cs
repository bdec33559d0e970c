/*
 * Item layouts that home buttons store as int TemplateID values.
 */
namespace Modulo_Tellenex.Views
{
	public enum Template
	{
		None,
		Icon_TituloFecha,
		FolderFila,
		Fecha_Titulo,
		Imagen_TituloFecha
	}
}
