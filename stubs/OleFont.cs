// Stand-in for OLE's font object: the eight IFontDisp properties, held as given.
namespace F_QusuClt.Stubs
{
    public class OleFont : stdole.IFontDisp
    {
        public string Name { get; set; }
        public decimal Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strikethrough { get; set; }
        public short Weight { get; set; }
        public short Charset { get; set; }
    }
}
