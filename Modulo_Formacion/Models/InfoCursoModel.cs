/*
 * Holds one course's details and builds them from a JSON object. Text fields are copied as
 * strings, dates go through CultureManager.ParseDate, the price block becomes a fixed array of six
 * PrecioInfo entries, and the enrolment text becomes a numeric state. A failure while building
 * returns null instead of a partial model, but malformed JSON text makes the parse itself throw.
 */
using System;
using Newtonsoft.Json.Linq;
using Modulo_Formacion.Resx;

namespace Modulo_Formacion.Models
{
    public class InfoCursoModel
    {

        /// <summary>
        /// Filled from the "idPb" and "idC" keys of the course JSON.
        /// </summary>
        string idPb;
        string idC;

        string titulo;
        string descripcion;
        string objetivos;
        string programa;
        string requisitos;
        string tipoActividad;
        string areaTematica;
        string modalidad;
        string lugarCelebracion;
        string horasLectivas;
        /// <summary>
        /// Each date stays DateTime.MinValue when its key is absent from the JSON.
        /// </summary>
        DateTime fechaInicio;
        DateTime fechaFin;
        DateTime fechaLimite;
        string imagen;
        string adjunto;
        string adjuntoNombre;
        string url;
        /// <summary>
        /// Six slots from ParseJson, or null when the JSON has no "precios" key.
        /// </summary>
        PrecioInfo[] precios;
        /// <summary>
        /// 0 when "Inscripcion" is missing, empty, "no" or unrecognised, 1 for "pendiente", 2 for
        /// "confirmado".
        /// </summary>
        int estado;

        public InfoCursoModel() { }

        public string IdPb
        {
            get { return idPb; }
            set { idPb = value; }
        }

        public string IdC
        {
            get { return idC; }
            set { idC = value; }
        }

        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public string Objetivos
        {
            get { return objetivos; }
            set { objetivos = value; }
        }

        public string Programa
        {
            get { return programa; }
            set { programa = value; }
        }

        public string Requisitos
        {
            get { return requisitos; }
            set { requisitos = value; }
        }

        public string TipoActividad
        {
            get { return tipoActividad; }
            set { tipoActividad = value; }
        }

        public string AreaTematica
        {
            get { return areaTematica; }
            set { areaTematica = value; }
        }

        public string Modalidad
        {
            get { return modalidad; }
            set { modalidad = value; }
        }

        public string LugarCelebracion
        {
            get { return lugarCelebracion; }
            set { lugarCelebracion = value; }
        }

        public string HorasLectivas
        {
            get { return horasLectivas; }
            set { horasLectivas = value; }
        }

        public DateTime FechaInicio
        {
            get { return fechaInicio; }
            set { fechaInicio = value; }
        }

        public DateTime FechaFin
        {
            get { return fechaFin; }
            set { fechaFin = value; }
        }

        public DateTime FechaLimite
        {
            get { return fechaLimite; }
            set { fechaLimite = value; }
        }

        public string Imagen
        {
            get { return imagen; }
            set { imagen = value; }
        }

        public string Adjunto
        {
            get { return adjunto; }
            set { adjunto = value; }
        }

        public string AdjuntoNombre
        {
            get { return adjuntoNombre; }
            set { adjuntoNombre = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public int Estado
        {
            get { return estado; }
            set { estado = value; }
        }

        internal PrecioInfo[] Precios
        {
            get { return precios; }
            set { precios = value; }
        }

       

        public static InfoCursoModel FromJson(String json)
        {
            // Parsed outside the try, so text that is not a JSON object throws to the caller
            // instead of yielding null.
            JObject json_object = JObject.Parse(json);
            
            try{

                // Missing string keys give null through the ?. operator; an exception from a date
                // parse is caught below and the whole result becomes null.
                InfoCursoModel curso = new InfoCursoModel()
                {
                    Adjunto = json_object["adjunto"]?.ToString() ,
                    AdjuntoNombre = json_object["adjuntoNombre"]?.ToString() ,
                    AreaTematica = json_object["areaTematica"]?.ToString() ,
                    Descripcion = json_object["descripcion"]?.ToString() ,
                    FechaFin = json_object["fechaFin"] != null ? CultureManager.ParseDate(json_object["fechaFin"].ToString()) : DateTime.MinValue,
                    FechaInicio = json_object["fechaInicio"] != null ? CultureManager.ParseDate(json_object["fechaInicio"].ToString()) : DateTime.MinValue,
                    FechaLimite = json_object["fechaLimite"] != null ? CultureManager.ParseDate(json_object["fechaLimite"].ToString()) : DateTime.MinValue,
                    HorasLectivas = json_object["horasLectivas"]?.ToString() ,
                    IdC = json_object["idC"]?.ToString() ,
                    IdPb = json_object["idPb"]?.ToString() ,
                    Imagen = json_object["imagen"]?.ToString() ,
                    LugarCelebracion = json_object["lugarCelebracion"]?.ToString() ,
                    Modalidad = json_object["modalidad"]?.ToString() ,
                    Objetivos = json_object["objetivos"]?.ToString() ,
                    Precios = PrecioInfo.ParseJson(json_object["precios"]),
                    Programa = json_object["programa"]?.ToString() ,
                    Requisitos = json_object["requisitos"]?.ToString() ,
                    TipoActividad = json_object["tipoActividad"]?.ToString() ,
                    Titulo = json_object["titulo"]?.ToString() ,
                    Url = json_object["url"]?.ToString()
                };

                // This key is read with a capital I, unlike the others. Example: "pendiente" gives
                // 1, "confirmado" gives 2, and "no", an empty string, any other text or a missing
                // key leave 0.
                String inscripcion = json_object["Inscripcion"]?.ToString();
                // Set explicitly after construction so the state is 0 whenever no branch below
                // raises it.
                curso.estado = 0;
                if (inscripcion != null)
                {
                    if (inscripcion == "" || inscripcion == "no")
                    {
                        curso.estado = 0;
                    }
                    else
                    {
                        if (inscripcion == "confirmado")
                        {
                            curso.estado = 2;
                        }
                        else
                        {
                            if (inscripcion == "pendiente")
                            {
                                curso.estado = 1;
                            }
                            else {
                                curso.estado = 0;
                            }
                        }
                    }
                }
                 return curso;
            }
            catch (Exception e) { }
            return null;


        }
    }

     /// <summary>
     /// One price and its description, taken from the numbered pairs of the "precios" JSON block.
     /// </summary>
     class PrecioInfo
    {
        string precio;
        string descripcion;

        public PrecioInfo() { }

        public PrecioInfo(String precio, String descripcion)
        {
            this.precio = precio;
            this.descripcion = descripcion;
        }

        public string Precio
        {
            get { return precio; }
            set { precio = value; }
        }

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        /// <summary>
        /// Reads keys precio1..precio6 and descripcion1..descripcion6; for example i = 1 reads
        /// "precio1" and "descripcion1" into slot 0, and i = 6 fills slot 5. A missing key leaves
        /// that field null, but the slot still gets an object.
        /// </summary>
        public static PrecioInfo[] ParseJson(JToken preciosJson)
        {
            // An absent block gives null rather than an array, so callers must check Precios for
            // null.
            if (preciosJson == null) {
                return null;
            }

            // Always six slots. If the token cannot be indexed by name, for example when it is not
            // an object, the exception is swallowed and the slots not yet filled stay null.
            PrecioInfo[] precios = new PrecioInfo[6];
            try
            {
                for (int i = 1; i < 7; i++)
                {
                    PrecioInfo precio = new PrecioInfo()
                    {
                        Precio = preciosJson["precio" + i]?.ToString(),
                        Descripcion = preciosJson["descripcion" + i]?.ToString()
                    };

                    precios[i - 1] = precio;
                }
          
                


            }
            catch (Exception e) {
          
            }

            return precios;
        }



    }
}
