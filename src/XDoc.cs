/*
 * Keeps a parsed XDocument on an Open XML part as an annotation, so repeated reads share one tree,
 * and writes that tree back to the part. Callers change the document returned by GetXDocument,
 * then call PutXDocument, which replaces the part's stream with the cached tree.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;

namespace RUNEDITS_NET
{
    //XDoc helpers
    internal class XDoc
    {
        public static XDocument GetXDocument (OpenXmlPart part)
        {
            XDocument xdoc = part.Annotation<XDocument>();
            if(xdoc != null)
                return xdoc;
            
            using(Stream partStream = part.GetStream())
            {
                // An empty part gets a new document holding only a declaration, because loading an
                // empty stream would throw.
                if(partStream.Length == 0)
                {
                    xdoc = new XDocument();
                    xdoc.Declaration = new XDeclaration("1.0", "UTF-8", "yes");
                }
                else
                {
                    using(XmlReader partXmlReader = XmlReader.Create(partStream))
                        xdoc = XDocument.Load(partXmlReader);
                }
            }
                
            part.AddAnnotation(xdoc);
            return xdoc;
        }
        
        public static void PutXDocument (OpenXmlPart part)
        {
            XDocument xdoc = XDoc.GetXDocument(part);
            if(xdoc != null)
            {
                using(Stream partStream = part.GetStream(FileMode.Create, FileAccess.Write))
                {
                    using(XmlWriter partXmlWriter = XmlWriter.Create(partStream))
                        xdoc.Save(partXmlWriter);
                }
            }
        }
    }
}
