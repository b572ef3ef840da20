namespace Dallatix.Core
{
    /// <summary>
    /// Role-summary field names used by the RoleSummary* layouts: D or N for day or night, SE or ME
    /// for single or multi engine, then the role.
    /// </summary>
    public static class RoleType
    {
        public const string DSEDUAL = "DSEDUAL";
        public const string DMEDUAL = "DMEDUAL";
        public const string NSEDUAL = "NSEDUAL";
        public const string NMEDUAL = "NMEDUAL";
        public const string DSEINCOMMAND = "DSEINCOMMAND";
        public const string DMEINCOMMAND = "DMEINCOMMAND";
        public const string NSEINCOMMAND = "NSEINCOMMAND";
        public const string NMEINCOMMAND = "NMEINCOMMAND";
        public const string DSEPICUS = "DSEPICUS";
        public const string DMEPICUS = "DMEPICUS";
        public const string NSEPICUS = "NSEPICUS";
        public const string NMEPICUS = "NMEPICUS";
        public const string DSECOPILOT = "DSECOPILOT";
        public const string DMECOPILOT = "DMECOPILOT";
        public const string NSECOPILOT = "NSECOPILOT";
        public const string NMECOPILOT = "NMECOPILOT";
        public const string DSEP2 = "DSEP2";
        public const string DMEP2 = "DMEP2";
        public const string NSEP2 = "NSEP2";
        public const string NMEP2 = "NMEP2";
    }
}
