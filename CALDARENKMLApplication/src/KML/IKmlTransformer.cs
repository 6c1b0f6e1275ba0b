/*
 * Contract for turning any data source object into a character sequence of KML.
 */
using System;
using System.Collections.Generic;

namespace CALDAREN.KML.Application.KML
{
    public interface IKmlTransformer
    {
        IEnumerable<char> Transform(Object dataSource);
    }
}
