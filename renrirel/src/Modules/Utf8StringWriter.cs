/*
 * StringWriter reporting UTF-8 without BOM, so serialized XML declares utf-8.
 */
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace renrirel.Modules
{
    class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding => new UTF8Encoding(false);
    }
}
