namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// The kinds of data a full device sync pulls, each synced by its own service.
    /// </summary>
    public enum DataItem
    {
        Profile,
        Patients,
        Doctors,
        Discounts,
        Services,
        DepartmentServiceInfo,
        Materials,
        ServiceCategories,
        MaterialCategories,
        Callout,
        Order
    }
}
