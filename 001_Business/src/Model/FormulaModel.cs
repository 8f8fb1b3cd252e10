/*
 * Holds one formula's Latex, position and two Base64 strings; formulaId carries JsonIgnore, so
 * Newtonsoft.Json neither writes nor reads it.
 */
using Newtonsoft.Json;

namespace Business.Model
{
    public class FormulaModel
    {
        public string formulaBase64 { get; set; }
        [JsonIgnore]
        public string formulaId { get; set; }
        public string formulaLatex { get; set; }
        public int formulaLocation { get; set; }
        public string formulaSvgBase64 { get; set; }
    }
}
