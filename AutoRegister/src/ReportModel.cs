/*
 * Stores the registration status that Program persists as XML: a result flag, the count of
 * successful registrations, the last gateway and the last server answer.
 */
using System.Xml.Serialization;

namespace AutoRegister
{
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ReportModel
    {
        public int RegResult { get; set; } = 0;
        public int RegCount { get; set; } = 0;
        public string Gateway { get; set; } = "";
        public string RegAnswer { get; set; } = "";
    }

}
