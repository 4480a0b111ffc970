/*
 * Wraps one photo album element from an XML reply, keeping only the element.
 */
using System.Xml;
 
namespace facebook
{
public class PhotoAlbum
{
    XmlElement m_elem;
    
    public PhotoAlbum(XmlElement elem)
    {
        m_elem = elem;
    }
}

}
