// Tient lieu des modèles de SharpIpp 0.10 (SharpIpp.Protocol.Models) : seulement les
// membres qu'appelle Port/Port/IPP.cs. Code propre, écrit d'après ses
// appelants et la spécification IPP (RFC 8010, RFC 8011), sans rien reprendre du vrai paquet.
namespace SharpIpp.Protocol.Models
{
    /// <summary>Attributs d'opération qui décrivent le document envoyé.</summary>
    public class DocumentAttributes
    {
        public string DocumentName { get; set; }            // document-name (name)
        public string DocumentFormat { get; set; }          // document-format (mimeMediaType)
        public string DocumentNaturalLanguage { get; set; } // document-natural-language
        public Compression Compression { get; set; }        // compression (keyword)
    }

    /// <summary>Attributs du travail à créer ; seuls ceux qui sont donnés partent.</summary>
    public class NewJobAttributes
    {
        public string JobName { get; set; }                 // job-name (opération)
        public bool? IppAttributeFidelity { get; set; }     // ipp-attribute-fidelity (opération)
        public int? Copies { get; set; }                    // copies
        public MultipleDocumentHandling? MultipleDocumentHandling { get; set; }
        public Finishings? Finishings { get; set; }
        public Range[] PageRanges { get; set; }             // page-ranges (1setOf rangeOfInteger)
        public Sides? Sides { get; set; }
        public int? NumberUp { get; set; }                  // number-up
        public Orientation? OrientationRequested { get; set; }
        public Resolution? PrinterResolution { get; set; }
        public PrintQuality? PrintQuality { get; set; }
    }

    // Attributs « keyword » : le mot-clé est le nom du membre écrit en minuscules avec
    // des tirets (SingleDocument -> "single-document").
    public enum Compression { None }
    public enum MultipleDocumentHandling { SingleDocument }
    /// <summary>
    /// Each enum here keeps a single member. SharpIpp's own enums hold the other IPP values too,
    /// such as the two-sided choices for sides.
    /// </summary>
    public enum Sides { OneSided }

    // Attributs « enum » : la valeur du membre est la valeur envoyée.
    public enum Finishings { None = 3 }
    public enum Orientation { Portrait = 3 }
    public enum PrintQuality { Draft = 3 }
    public enum ResolutionUnit { DotsPerInch = 3 }

    /// <summary>Valeur rangeOfInteger (bornes comprises).</summary>
    public struct Range
    {
        public Range(int lower, int upper)
        {
            Lower = lower;
            Upper = upper;
        }

        public int Lower { get; }
        public int Upper { get; }
    }

    /// <summary>Valeur resolution : largeur, hauteur, unité.</summary>
    public struct Resolution
    {
        public Resolution(int width, int height, ResolutionUnit units)
        {
            Width = width;
            Height = height;
            Units = units;
        }

        public int Width { get; }
        public int Height { get; }
        public ResolutionUnit Units { get; }
    }
}
