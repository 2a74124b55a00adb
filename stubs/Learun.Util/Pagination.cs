// Stand-in for Learun.Util.Pagination: the page that a list query asks for, and the count that it finds.
namespace Learun.Util
{
    public class Pagination
    {
        public int rows { get; set; }
        public int page { get; set; }
        public string sidx { get; set; }
        public string sord { get; set; }
        public int records { get; set; }
        public int total => rows > 0 ? (records + rows - 1) / rows : 0;
    }
}
