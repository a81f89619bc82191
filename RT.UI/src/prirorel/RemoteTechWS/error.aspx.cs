namespace prirorel.RemoteTechWS
{
    public partial class error : NoCachePage
    {
    }
}
