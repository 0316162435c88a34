/*
 * Holds an enum of three audit categories, nested in an otherwise empty class.
 */
namespace Model
{
    /// <summary>
    /// 项目审核类别
    /// </summary>
    public class EmProjectAuditType
    {
        public enum AuditType
        {
            预算审核,
            车船票,
            伙食补助费
        }
    }
}
