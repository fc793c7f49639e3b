namespace SalonPortal
{
    /// <summary>
    /// De status van een afspraak.
    /// </summary>
    public enum AppointmentStatus
    {
        S,
        B,
        O,
        G,
        C
    }
}
