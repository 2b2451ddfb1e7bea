/*
 * Logical link between filter conditions; And is the zero default.
 */
namespace DrameLio.Data
{
    public enum PELOperator
    {
        And,
        Or        
    }
}
