namespace ZennoVex.Nimbus.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Messages of the VISA response checks (VisaNetRegionResources.resx).
    /// </summary>
    internal static class VisaNetRegionResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZennoVex.Nimbus.Properties.VisaNetRegionResources", typeof(VisaNetRegionResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string StringListNotSupportedInIviC(object arg0)
        {
            return string.Format(Culture, ResourceManager.GetString("C", Culture), arg0);
        }

        internal static string QuotedStringNotSupportedInIviC(object arg0)
        {
            return string.Format(Culture, ResourceManager.GetString("F", Culture), arg0);
        }
    }
}
