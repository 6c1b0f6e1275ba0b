/*
 * Initializes ArcObjects licensing after binding the runtime to Engine. It reports an already
 * initialized product if there is one. Otherwise it initializes the first product code from the
 * given sequence that is reported available, and throws if none is.
 */
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDAREN.KML.Library.Arc10
{
    public static class LicenseUtils
    {
        public static LicenseCheckoutResult TryCheckoutLicense(IEnumerable<esriLicenseProductCode> licenses)
        {
            esriLicenseProductCode product;

            ESRI.ArcGIS.RuntimeManager.Bind(ESRI.ArcGIS.ProductCode.Engine);
            
            var initlizer = new AoInitialize();

            // When InitializedProduct throws, the catch falls back to the candidate list.
            try
            {
                product = initlizer.InitializedProduct();
                return new LicenseCheckoutResult
                {
                    IsCheckedOut = true,
                    Message = product.ToString()
                };
            }
            catch (Exception)
            {
                // The query is lazy, so codes are checked in order and Initialize runs only for
                // the first available one before the loop returns. IsCheckedOut is false for any
                // other resulting status.
                foreach (var status in licenses.Select(license => new { license, status = initlizer.IsProductCodeAvailable(license) }).
                                                 Where(i => i.status == esriLicenseStatus.esriLicenseAvailable).
                                                 Select(i => initlizer.Initialize(i.license)))
                {
                    return new LicenseCheckoutResult
                    {
                        IsCheckedOut = status == esriLicenseStatus.esriLicenseCheckedOut,
                        Message = status.ToString()
                    };
                }
            }
            // Reached only when no candidate is available, including an empty sequence.
            throw new Exception("Can not find an avaliable license");
        }
    }
}
