/*
 * Keeps viewer statistics for a stream by reading RTMP command strings passed to a handler that
 * the constructor registers. Each command is parsed as XML, with DTD processing ignored and no
 * resolver. It is then searched for a "value" element whose name attribute is "viewers". That
 * element's value attribute is read as a double and converted to an int. SetViewerCount then
 * updates the current, peak and cumulative counts.
 */
using System;
using System.Linq;
using SplitMediaLabs.StreamingSdk;
using System.Xml;
using SplitMediaLabs.Xsplit.AddinFramework;
using System.Xml.Linq;

namespace UStreamAddIn
{
    public class UStreamStreamMonitor : StreamMonitor
    {
        /// <summary>
        /// Holds the previous reading so that only rises add to the total; readings of 5, 3 and
        /// then 8 give 5 + 0 + 5 = 10.
        /// </summary>
        private int oldViewers = 0;

        public UStreamStreamMonitor() :
            base()
        {
            SetRtmpCmdRecvHandler(new RtmpCmdRecvDelegate(RtmpCmdRecvHandler));
        }

        private void RtmpCmdRecvHandler(string cmd)
        {
            if (this.HideViewerCount)
                return;

            XAttribute xAttr;
            XDocument xd;
            using (var reader = XmlReader.Create(new System.IO.StringReader(cmd), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                xd = XDocument.Load(reader);
            if (xd.TryGetRtmpCmdValue("viewers", out xAttr))
            {
                // Convert.ToInt32 on a double rounds to the nearest integer and sends halves to
                // the even neighbour, so 2.5 becomes 2.
                int viewers = Convert.ToInt32((double)xAttr);
                SetViewerCount(viewers);
            }
        }

        private void SetViewerCount(int viewers)
        {
            _viewers = viewers;

            if (_viewers > _maxViewers)
                _maxViewers = _viewers;

            if (oldViewers < _viewers)
                _totalViewers += (_viewers - oldViewers);

            oldViewers = _viewers;

            Utils.WriteToDebugView("viewers_count: " + _viewers + " | max_viewers: " + _maxViewers + " | total_viewers: " + _totalViewers);
        }
    }

    static class RtmpCmdUtility
    {
        public static bool TryGetRtmpCmdValue(this XContainer root, string nodeName, out XAttribute attribute)
        {
            attribute = null;
            var elements = root.Descendants();

            if (elements == null)
                return false;

            XElement valueElement;
            try
            {
                // SingleOrDefault throws when more than one element matches.
                // Attribute("name").Value throws on a "value" element that has no name attribute.
                // The catch turns both cases into a false result.
                valueElement = elements.SingleOrDefault(e => e.Name.LocalName.Equals("value", StringComparison.InvariantCultureIgnoreCase) &&
                                    e.Attribute("name").Value.Equals(nodeName, StringComparison.InvariantCultureIgnoreCase));
            }
            catch
            {
                return false;
            }

            if (valueElement == null)
                return false;

            attribute = valueElement.Attribute("value");
            return attribute != null;
        }
    }
}
