/*
 * Defines the XML form of a file signature list: an XML type named SignatureFile holding a
 * Collection of File entries. Each entry has a FileName element and Action, Size, MD5 and Modified
 * attributes. Fields marked XmlIgnore hold per-run sync state and are not saved.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Launcher
{
    [Serializable]
    [XmlType("SignatureFile")]
    public class Signature
    {
        [XmlIgnore]
        public String strName;

        [XmlArray("Collection")]
        [XmlArrayItem("File")]
        public List<clsSignFile> lstFiles = new List<clsSignFile>();
    }

    [Serializable]
    [XmlType("File")]
    public class clsSignFile
    {
        [XmlElement("FileName")]
        public string strFileName;

        [XmlAttribute("Action")]
        public string strAction;

        [XmlAttribute("Size")]
        public long lngFileSize;

        /// <summary>
        /// Stored under the attribute name MD5.
        /// </summary>
        [XmlAttribute("MD5")]
        public string strHash;

        [XmlAttribute("Modified")]
        public DateTime dtModified;

        [XmlIgnore]
        public bool bError = false;

        [XmlIgnore]
        public bool bNeedSync = true;

        [XmlIgnore]
        public String strState = "";

        [XmlIgnore]
        public String strSubState = "";

        [XmlIgnore]
        public String strLastError = "";

        /// <summary>
        /// Each entry gets its own FileItem.
        /// </summary>
        [XmlIgnore]
        public FileItem fileItem = new FileItem();

    }
}
