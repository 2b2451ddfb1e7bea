/*
 * Holds a resource name that is a string or an int; ToString returns "Image" for the int 234 and
 * the name's own text otherwise.
 */
namespace DnHtmlParser
{
    public class PslResourceTag {
        public object Name {get;set;}
        
        public PslResourceTag(string name) {this.Name = name; }
        public PslResourceTag(int name) {this.Name = name; }
        
        public override string ToString()
        {
            if(this.Name is int && (int)this.Name == 234)
            {
                return "Image";
            }
            else
            {
                return this.Name.ToString();
            }
        }
    }
}
