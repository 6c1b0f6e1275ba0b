/*
 * Obtains an ArcObjects licence by binding the runtime to Desktop, reporting an already
 * initialised product as checked out, and otherwise initialising the first available product code
 * in the order given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

namespace CALDAREN.KML.Library
{
    public static class LicenseUtils
    {
        public static LicenseCheckoutResult TryCheckoutLicense(IEnumerable<esriLicenseProductCode> licenses)
        {
            ESRI.ArcGIS.RuntimeManager.Bind(ESRI.ArcGIS.ProductCode.Desktop);
            var initlizer = new ESRI.ArcGIS.esriSystem.AoInitializeClass();
            esriLicenseProductCode desktopCode;
            try
            {
                desktopCode = initlizer.InitializedProduct();
                return new LicenseCheckoutResult { IsCheckedOut = true, Message = desktopCode.ToString() };
            }
            catch (Exception)
            {
                // The query is lazy, so the foreach returns on the first available code and
                // Initialize runs only for it; later codes are never checked. The result is
                // checked out only when Initialize returns esriLicenseCheckedOut.
                var status = licenses.Select(license => new { license, status= initlizer.IsProductCodeAvailable(license) })
                    .Where(@t => @t.status == esriLicenseStatus.esriLicenseAvailable)
                    .Select(@t => initlizer.Initialize(@t.license));
                foreach (var @t in status)
                {
                    return new LicenseCheckoutResult { IsCheckedOut = @t == esriLicenseStatus.esriLicenseCheckedOut, Message = @t.ToString() };
                }
                throw new Exception("Can not find an avaliable license");
            }
        }
    }
}
