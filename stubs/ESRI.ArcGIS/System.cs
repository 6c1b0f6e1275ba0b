// Stand-in for ArcObjects' licensing, which can't be had here: no product is initialized and none is available.
using System;

namespace ESRI.ArcGIS
{
    public enum ProductCode { Engine, Desktop }

    public static class RuntimeManager
    {
        /// <summary>
        /// Always true, whereas ArcObjects' Bind reports whether a runtime was found.
        /// </summary>
        public static bool Bind(ProductCode productCode) => true;
    }
}

namespace ESRI.ArcGIS.esriSystem
{
    public enum esriLicenseProductCode
    {
        esriLicenseProductCodeArcView, esriLicenseProductCodeArcEditor, esriLicenseProductCodeArcInfo,
        esriLicenseProductCodeBasic, esriLicenseProductCodeStandard, esriLicenseProductCodeAdvanced
    }

    public enum esriLicenseStatus { esriLicenseAvailable, esriLicenseUnavailable, esriLicenseCheckedOut }

    public class AoInitialize
    {
        public esriLicenseProductCode InitializedProduct() => throw new InvalidOperationException("No product is initialized");
        public esriLicenseStatus IsProductCodeAvailable(esriLicenseProductCode productCode) => esriLicenseStatus.esriLicenseUnavailable;
        public esriLicenseStatus Initialize(esriLicenseProductCode productCode) => esriLicenseStatus.esriLicenseUnavailable;
    }

    public class AoInitializeClass : AoInitialize { }
}
