/*
 * Declares PageUnit as an empty subclass of UnitService, marked for data-contract serialization
 * and registered as its own known type.
 */
using Newtonsoft.Json;
using com.norvalia.communication;
using com.norvalia.common;
using System.Windows;
using System.Runtime.Serialization;

namespace com.norvalia.belrivia
{
    [DataContract]
    [KnownType(typeof(PageUnit))]
    public class PageUnit : UnitService
    {
    }
}
