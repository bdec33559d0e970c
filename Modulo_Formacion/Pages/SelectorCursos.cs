namespace Modulo_Formacion.Pages
{
    /// <summary>
    /// Selects which course list is shown.
    /// </summary>
    public enum SelectorCursos
    {
        TODOS,
        MIS_CURSOS,
        ACTIVATIE
    }
}
