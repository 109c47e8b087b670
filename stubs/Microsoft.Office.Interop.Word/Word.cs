// Stand-in for Microsoft Word (Microsoft.Office.Interop.Word), a host program that can't be had here.
// It holds only the members Api_ToWord calls; SaveAs writes the document's text to the given path.
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    public enum WdLineSpacing { wdLineSpaceSingle = 0, wdLineSpaceAtLeast = 3 }

    public interface _Application
    {
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface _Document
    {
        void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks);
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class Application : _Application
    {
        public bool Visible { get; set; }
        public Documents Documents { get; } = new Documents();

        /// <summary>
        /// Empty here; Word's Application.Quit ends the Word process.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class Documents
    {
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return new Document();
        }
    }

    public class Document : _Document
    {
        public PageSetup PageSetup { get; } = new PageSetup();
        public Window ActiveWindow { get; } = new Window();
        public Range Content { get; } = new Range();

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            // Ignores FileFormat and every other argument and writes plain UTF-8 text, whereas
            // Word saves the whole formatted document in the requested format.
            File.WriteAllText((string)FileName, Content.Text ?? "", System.Text.Encoding.UTF8);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class PageSetup
    {
        public float LeftMargin { get; set; }
        public float RightMargin { get; set; }
        public float TopMargin { get; set; }
        public float BottomMargin { get; set; }
    }

    public class Window
    {
        public Pane ActivePane { get; } = new Pane();
    }

    public class Pane
    {
        public Selection Selection { get; } = new Selection();
    }

    public class Selection
    {
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
        public Font Font { get; } = new Font();
    }

    public class ParagraphFormat
    {
        public WdLineSpacing LineSpacingRule { get; set; }
        public float LineUnitAfter { get; set; }
    }

    public class Font
    {
        public string Name { get; set; }
    }

    public class Range
    {
        public string Text { get; set; }

        /// <summary>
        /// Empty here, so the range is unchanged; Word's Range.SetRange moves its start and end.
        /// </summary>
        public void SetRange(int Start, int End) { }
    }
}
