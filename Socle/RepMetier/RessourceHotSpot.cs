namespace RepMetier
{
    /// <summary>
    /// Les messages des bulles (VCtrlHotSpot), numérotés comme les erreurs (logger.UErr)
    /// </summary>
    public enum RessourceHotSpot
    {
        HOTSPOT_EDITION_ETIQUETTE = logger.UErr._Format_Etiquette_Obligatoire
    }
}
