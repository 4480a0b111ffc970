/*
 * Wraps one photo element from an XML reply, keeping only the element.
 */
using System.Xml;
 
namespace facebook
{
public class Photo
{
    XmlElement m_elem;
    
    public Photo(XmlElement elem)
    {
        m_elem = elem;
    }
}

}
