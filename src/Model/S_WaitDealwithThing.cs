/*
 * Entity of a pending item made only of settable auto-properties: a title and content, the sender
 * and the receiver each as a code plus a name, a seen flag and a send time. It holds no logic.
 */
using System;

namespace Model
{
    /// <summary>
    /// 待办事宜实体，对应S_WaitDealwithThing表
    /// </summary>
    public class S_WaitDealwithThing
    {
        public S_WaitDealwithThing()
        { }

        //标题
        public string Title { get; set; }

        //内容
        public string Content { get; set; }

        //接收人代码
        public string AcceptUserCode { get; set; }

        //接收人
        public string AcceptPeople { get; set; }

        //已阅标记
        public bool SeenMark { get; set; }

        //发送人代码
        public string FromUserCode { get; set; }

        //发送人
        public string FromPeople { get; set; }

        //发送时间
        public DateTime SendTime { get; set; }
    }
}
