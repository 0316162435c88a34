/*
 * Entity of a notice as three settable auto-properties (content, publisher and publish time), with
 * no logic.
 */
using System;

namespace Model
{
    /// <summary>
    /// 系统公告实体，对应S_Notice表
    /// </summary>
    public class S_Notice
    {
        public S_Notice()
        { }

        //公告内容，保存到Content列
        public string Context { get; set; }

        //发布人
        public string People { get; set; }

        //发布时间
        public DateTime PublishTime { get; set; }
    }
}
