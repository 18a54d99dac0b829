namespace Gallefen.Apps.Taobao.Protocol
{
    /// <summary>
    /// One shop link offered to the other users; it travels to the auction server as one JSON line.
    /// </summary>
    public class SendOrderCell
    {
        public string Url { get; set; }
        public string Desc { get; set; }
    }
}
