/*
 * Setters collect a fire's name, local date and time, time zone id and one source path per layer.
 * Build reads the layers through IGisData, converts the time to UTC and asks the transformer for
 * KML. It then writes that KML as doc.kml into a new zip at the target path. The fields keep their
 * values between builds, so a caller must reset any layer path it does not want reused.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CALDAREN.KML.Library;

namespace CALDAREN.KML.Application.KML
{
    public class KmzFactory : IKmzFactory
    {
        private readonly IGisData _gisData;
        private readonly Dictionary<LayerType, string> _layerPaths = new Dictionary<LayerType, string>();
        private string _path, _fireName, _fireDate, _fireTime, _timezoneIdentifier;

        public KmzFactory(IGisData gisData) { _gisData = gisData; }

        public void SetPath(string path) => _path = path;
        public void SetHeatPerimeterPath(string path) => _layerPaths[LayerType.HEAT_PERIMETER] = path;
        public void SetIntenseHeatPath(string path) => _layerPaths[LayerType.INTENSE_HEAT] = path;
        public void SetScatteredHeatPath(string path) => _layerPaths[LayerType.SCATTERED_HEAT] = path;
        public void SetIsolatedHeatPath(string path) => _layerPaths[LayerType.ISOLATED_HEAT] = path;
        public void SetCloudAoiPath(string path) => _layerPaths[LayerType.CLOUD_AOI] = path;
        public void SetNoDataAoiPath(string path) => _layerPaths[LayerType.NO_DATA_AOI] = path;
        public void SetPossibleHeatPath(string path) => _layerPaths[LayerType.POSSIBLE_HEAT] = path;
        public void SetFireName(string fireName) => _fireName = fireName;
        public void SetFireDate(string date) => _fireDate = date;
        public void SetFireTime(string time) => _fireTime = time;
        public void SetTimezoneIdentifier(string identifier) => _timezoneIdentifier = identifier;

        public void Build(IKmlTransformer kmlTransformer)
        {
            // Layers whose path is null or empty are skipped. ISOLATED_HEAT and POSSIBLE_HEAT are
            // read as points, and all other layers as polygons.
            var layers = _layerPaths.Where(layer => !string.IsNullOrEmpty(layer.Value)).ToDictionary(layer => layer.Key,
                layer => layer.Key == LayerType.ISOLATED_HEAT || layer.Key == LayerType.POSSIBLE_HEAT
                    ? _gisData.GatherPoints(layer.Value).Cast<object>().ToList()
                    : _gisData.GatherPolygons(layer.Value).Cast<object>().ToList());
            // Parsing uses invariant culture. For example, "2026-08-14" + " " + "14:30" in
            // America/Los_Angeles becomes 21:30 UTC. A bad date or time, or an unknown or null
            // zone id, throws before any file is created.
            var time = TimeZoneInfo.ConvertTimeToUtc(DateTime.Parse(_fireDate + " " + _fireTime, CultureInfo.InvariantCulture),
                TimeZoneInfo.FindSystemTimeZoneById(_timezoneIdentifier));
            var kml = kmlTransformer.Transform((_fireName, time, layers)).ToArray();
            // Disposing the writer first flushes the text into the entry. Disposing the archive
            // then completes the zip and closes the file.
            using (var zip = new ZipArchive(File.Create(_path), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("doc.kml").Open()))
            {
                writer.Write(kml);
            }
        }
    }
}
