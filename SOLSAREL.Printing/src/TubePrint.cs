/*
 * Shows a print preview of a TubeCamItem's contours and prints from that preview. PrinterPages
 * chooses the paper and groups the contours into pages. pd_PrintPage then draws one page per call:
 * first each contour's paths, then the page number, the winding-length lines, a dimension and a
 * position marker. Drawing is in millimetres with Y flipped, the winding band centred vertically
 * and the page's X middle centred horizontally. CurrentPageIndex is shared across these calls; the
 * preview advances it to the end, so it must be reset before a real print.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.Printing
{
    public class TubePrint
    {
        Pen blackPen;
        Pen blackThin;
        Pen blackDotPen;
        Pen redPen;
        Pen bluePen;
        Pen yellowPen;

        Font largeFont;
        Font midiumFont;
        Font smallFont;


        PrinterPages printerPages;
        PrintDocument printDocument;
        PrintPreviewDialog printPrvDlg;
        
        /// <summary>
        /// Shows nothing when PrinterPages found no allowed paper size tall enough for the winding
        /// length.
        /// </summary>
        public static void DoPrint(TubeCamItem tube)
        {

            var pages = new PrinterPages(tube);

            if (pages.IsValid)
            {
                var tubePrint = new TubePrint( pages);
                tubePrint.Print();
            }

            
        }

        /// <summary>
        /// The index of the page the next PrintPage event draws; it advances once per page.
        /// </summary>
        private int CurrentPageIndex { get; set; }

        /// <summary>
        /// Replaced in the constructor by the size of the paper that PrinterPages chose.
        /// </summary>
        SizeF paperSizeMM = new SizeF(210, 297);//A4

        public TubePrint(PrinterPages pages)
        {
            printerPages = pages;
            paperSizeMM = new SizeF(pages.PaperSize.Width.PaperToMM(), 
                                    pages.PaperSize.Height.PaperToMM());
           
            InitGraphicItems();
        }


        private void InitGraphicItems()
        {
            // Pen widths are in the world units in force when they draw, so with millimetre page
            // units blackPen draws contours 0.8 mm wide.
            blackPen = new Pen(Color.Black, 0.8f);
            blackThin = new Pen(Color.Black, 0.1f);
            blackDotPen = new Pen(Color.Black, 0.1f);
            blackDotPen.DashStyle = DashStyle.Dot;


            redPen = new Pen(Color.Red, 0.1f);
            redPen.DashStyle = DashStyle.Dot;

            bluePen = new Pen(Color.Blue, 0.1f);
            
            yellowPen = new Pen(Color.Yellow, 0.1f);
            yellowPen.DashStyle = DashStyle.Dot;

            
            // The Font constructor's default unit is points; largeFont is used for the page number
            // and smallFont for the labels.
            largeFont = new Font(SystemFonts.DefaultFont.FontFamily, 50f);
            midiumFont = new Font(SystemFonts.DefaultFont.FontFamily, 25f);
            smallFont = new Font(SystemFonts.DefaultFont.FontFamily,  12f);
            
        }

        /// <summary>
        /// The order matters: the index is reset and the document exists before the dialog binds to
        /// it. ShowDialog blocks, and the window size is stored only after the preview closes.
        /// </summary>
        public void Print()
        {
            CurrentPageIndex = 0;
            MakePrintDocument();
            MakePrintPreviewDlg();

            printPrvDlg.ShowDialog();
            FormRestoreSize.StoreSize((Form)printPrvDlg, nameof(printPrvDlg));
        }

        private void MakePrintDocument()
        {
            printDocument = new PrintDocument();
            // The document's page size is set to the paper the pages were laid out for, so the
            // millimetre offsets below match the sheet.
            printDocument.DefaultPageSettings.PaperSize = printerPages.PaperSize;
            printDocument.PrintPage += pd_PrintPage;
        }


        private void MakePrintPreviewDlg()
        {

            printPrvDlg = new PrintPreviewDialog();
            printPrvDlg.Document = printDocument;
            
            
            ToolStripButton btnPrint = new ToolStripButton();
            // Depends on the PrintPreviewDialog of .NET: its tool strip's item 0 is the print
            // button. That button is swapped for one that opens the print dialog first. Mono's
            // dialog has a ToolBar instead, whose print button 0 prints nothing, so a click on it
            // opens the print dialog as well.
            ToolStrip ts = printPrvDlg.Controls.OfType<ToolStrip>().FirstOrDefault();
            if (ts != null)
            {
                var tsi = ts.Items[0];
                btnPrint.Text = "Print";
                // The new button reuses the first image of the tool strip's image list, so it
                // looks like the print button it replaces.
                btnPrint.Image = (ts.ImageList.Images)[0];
                btnPrint.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;

                btnPrint.Click += ShowPrintDlg;

                // Removing and inserting at index 0 puts the replacement button where the original
                // print button was.
                ts.Items.RemoveAt(0);
                ts.Items.Insert(0, btnPrint);
            }
            else
            {
                ToolBar tb = printPrvDlg.Controls.OfType<ToolBar>().First();
                tb.ButtonClick += (o, e) => { if (e.Button == tb.Buttons[0]) ShowPrintDlg(o, e); };
            }
     // The size is restored on Shown, once the dialog exists, and it pairs with StoreSize after
     // the dialog closes.
     printPrvDlg.Shown += (o, e) => {
                FormRestoreSize.RestoreSize((Form) printPrvDlg, nameof(printPrvDlg));
            };

        }

        /// <summary>
        /// Lets the user choose a printer before printing, and closes the preview after a confirmed
        /// print.
        /// </summary>
        private void ShowPrintDlg(object sender, EventArgs args)
        {
            PrintDialog dlg = new PrintDialog()
            {
                Document = printDocument
            };

            
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The preview has already moved the index to the end, so printing must start again
                // from page 0; Mono's preview leaves its own controller on the document.
                CurrentPageIndex = 0;
                printDocument.PrintController = new StandardPrintController();
                printDocument.Print();
                printPrvDlg.Close();
            }
        }

        /// <summary>
        /// Raised once per page by the PrintDocument. If the index is already past the last page,
        /// nothing is drawn and the job ends.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (!HasMorePages())
            {
                e.HasMorePages = false;
                return;
            }

            var page = GetCurrentPage();

            var bounds = page.BoundsXYZ();

            // Contour coordinates are millimetres, so the page unit must be set before the
            // contours are drawn.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;


            foreach (var contourItem in page.Items)
            {
                PrintContourItems(e, contourItem, bounds);
            }
            

            // The page decorations are drawn after the contours, so they lie on top of them.
            PrintPageItems(e, page, IsFirstPage());

           
            // NextPage advances the index, and HasMorePages tells the framework whether to raise
            // the event again.
            e.HasMorePages = NextPage();
        }

        private bool IsFirstPage()
        {
            return CurrentPageIndex == 0;
        }

        private bool NextPage()
        {
            CurrentPageIndex++;
            return HasMorePages();
        }

        private PrintPage GetCurrentPage()
        {
            return printerPages.Pages[CurrentPageIndex];
        }

        /// <summary>
        /// Draws everything on a page apart from the contours: a page number centred at the top,
        /// red dotted lines at Y 0 and at the winding length, a winding-length dimension 75 mm left
        /// of the page's X middle, and a dotted vertical marker with red end dots and its X value
        /// written below it. The first page puts the marker at X 0, and the other pages put it at
        /// the page's X middle.
        /// </summary>
        private void PrintPageItems(PrintPageEventArgs e, PrintPage page, bool isFirst)
        {
           

            var bounds = page.BoundsXYZ();

            var graphics = e.Graphics;

            var xMid = bounds.Mid().X;

            float windingLength = (float)printerPages.WindingLength();

            var resolution = e.PageSettings.PrinterResolution;
            var pageBounds = e.PageBounds;


            // PrintContourItems left its flipped transform on the graphics, so it is cleared
            // before the page number is placed.
            graphics.ResetTransform();

            // For printers, Display units are hundredths of an inch, the same as PageBounds, so
            // the number sits 0.3 inch from the top and is centred on the page width.
            graphics.PageUnit = GraphicsUnit.Display;


            var pageText = (CurrentPageIndex + 1).ToString();
                var sizePageText = graphics.MeasureString(pageText, largeFont);
            graphics.DrawString(pageText, largeFont, Brushes.Black, 0.5f * pageBounds.Width - 0.5f * sizePageText.Width, 30);

            // Same mapping as PrintContourItems. For A4 (210 x 297), a winding length of 100 and
            // xMid 500: dx = -395 and dy = -198.5. The point (x, y) then lands at (x - 395, -(y -
            // 198.5)), so Y 0 is 198.5 mm from the top, Y 100 is 98.5 mm from the top, and X 500
            // is at the 105 mm page centre.
            var dxValue = (-(xMid - 0.5f * paperSizeMM.Width));
            var dyValue = -0.5f * paperSizeMM.Height - 0.5f * windingLength;

            

            graphics.PageUnit = GraphicsUnit.Millimeter;

            // Only Y is shifted here, so the red lines start at the page's left edge whatever the
            // page's X range is.
            graphics.TranslateTransform(0,dyValue);

            // Append applies the flip after the translation, giving y -> -(y + dy).
            graphics.ScaleTransform(1, -1, MatrixOrder.Append);

            graphics.DrawLine(redPen, pageBounds.X, 0,
                                 pageBounds.Width, 0);

            graphics.DrawLine(redPen, pageBounds.X, windingLength,
                                 pageBounds.Width,windingLength);

            graphics.ResetTransform();
            graphics.TranslateTransform(dxValue, dyValue);

            graphics.ScaleTransform(1, -1, MatrixOrder.Append);


            // The diameter of the marker dots, in millimetres.
            var diamMarker = 3;


            // The world points are 75 mm left of the page middle, and the dimension spans Y 0 to
            // the winding length, so its label shows the winding length.
            DrawDimension(graphics, new PointF(xMid - 75f, 0),
                                    new PointF(xMid - 75f, windingLength),100,"");


            if (isFirst)
            {
                // On the first page the marker is the X origin, and the dotted line reaches 10 mm
                // beyond each side of the band.
                graphics.DrawLine(blackDotPen, 0, -10f, 0, windingLength + 10);

                graphics.FillEllipse(Brushes.Red, MakeRectMid(0.0f, 0 ,diamMarker));
                graphics.FillEllipse(Brushes.Red, MakeRectMid(0.0f, windingLength,diamMarker));
                // The blue ring is 2 mm wider than the dot and marks the Y 0 end.
                graphics.DrawEllipse(bluePen, MakeRectMid(0.0f, 0, diamMarker+2));


              

                // The label is drawn with only the X shift and no flip, so the text stays upright.
                // Its Y is in millimetres from the top: 0.5 * (297 + 100) + 20 = 218.5 mm, which
                // is 20 mm below the Y 0 line.
                graphics.ResetTransform();
                graphics.TranslateTransform(dxValue, 0);

                var yCenter = 0.5f * (paperSizeMM.Height + windingLength )+20;
                
                float xr = 0;
                pageText = ToDisplayText(xr);
                sizePageText = graphics.MeasureString(pageText, smallFont);
                // Subtracting half the measured width centres the label on the marker's X.
                graphics.DrawString(pageText, smallFont, Brushes.Black, xr - 0.5f * sizePageText.Width, yCenter);

            }
            else
            {

                // On the other pages the marker stands at the page's X middle, and its label gives
                // that X value.
                graphics.DrawLine(blackDotPen, xMid, -10f, xMid, windingLength +10);
                
                graphics.FillEllipse(Brushes.Red, MakeRectMid(xMid, 0.0f,diamMarker));
                graphics.FillEllipse(Brushes.Red, MakeRectMid(xMid,windingLength,diamMarker));
                graphics.DrawEllipse(bluePen, MakeRectMid(xMid, 0, diamMarker+2));

                graphics.ResetTransform();
                graphics.TranslateTransform(dxValue, 0);

                var yCenter = 0.5f * (paperSizeMM.Height + windingLength )+20;
                var xr = xMid;
                pageText = ToDisplayText(xr);
                sizePageText = graphics.MeasureString(pageText, smallFont);
                graphics.DrawString(pageText, smallFont, Brushes.Black, xr - 0.5f * sizePageText.Width, yCenter);

            }
        }

        /// <summary>
        /// Does by hand the same mapping as the flipped transform, so points can be placed under an
        /// identity transform. With A4, a winding length of 100 and xMid 500, the world point (500,
        /// 0) maps to (105, 198.5).
        /// </summary>
        PointF ToPaper(PointF point)
        {
            var currentPage = GetCurrentPage();
            var xMid = currentPage.BoundsXYZ().X.Mid;

            var xOff = xMid - 0.5 * paperSizeMM.Width;

            var distX = (double)point.X - xOff;
            var distY = 0.5 * (paperSizeMM.Height + printerPages.WindingLength()) - point.Y;

            return new PointF((float)distX, (float)distY);
        }

        public string ToDisplayText(float lengthValue)
        {
            return GlobalUnitSystem.ToDisplayLengthStringWithUnits(lengthValue, 2);
        }

        /// <summary>
        /// Draws a measured line between two world points: the line, 2 mm dots at both ends, and a
        /// centred label on a white box. The points are mapped with ToPaper under an identity
        /// transform so the text is not mirrored, and the caller's transform is restored
        /// afterwards. The label uses the world distance, which equals the paper distance because
        /// the mapping only shifts and flips.
        /// </summary>
        private void DrawDimension(Graphics graphics, PointF p1World,PointF p2World,double offset, string text)
        {
            var trafo = graphics.Transform;

            graphics.ResetTransform();

            var p1 = ToPaper(p1World);
            var p2 = ToPaper(p2World);
            
            graphics.DrawLine(blackThin,p1,p2);

            var a = 2f;

            graphics.FillEllipse(Brushes.Black, MakeRectMid(p1,a));

            graphics.FillEllipse(Brushes.Black, MakeRectMid(p2,a));


            text = $"{ToDisplayText(GraphicsConversions.Distance(p1World, p2World))} {text}";

            var pRectMid = p1.Mid(p2);

            
            var sizeText = graphics.MeasureString(text, smallFont);


            var r = MakeRectMid(pRectMid,sizeText);

            // The white box is 3 mm larger on each side than the text, so the label stays readable
            // over the line.
            graphics.FillRectangle(Brushes.White, r.Inflated(3));

            graphics.DrawString(text, smallFont, Brushes.Black, r);

            // Restoring the transform keeps the flipped mapping in place for the marker drawing
            // that follows in PrintPageItems.
            graphics.Transform = trafo;
        }
        
        /// <summary>
        /// A rectangle centred on (x, y). For example, (10, 20) with width 4 and height 2 gives a
        /// rectangle at (8, 19) of size 4 x 2.
        /// </summary>
        private RectangleF MakeRectMid(float x,float y, float width, float height)
        {
            return new RectangleF(x - 0.5f * width, y - 0.5f * height, width,height);
        }

        private RectangleF MakeRectMid(float x, float y, float size)
        {
            return MakeRectMid(x, y, size, size);
        }

        private RectangleF MakeRectMid(PointF pMid, float width, float height)
        {
            return MakeRectMid(pMid.X, pMid.Y, width, height);
        }

        private RectangleF MakeRectMid(PointF pMid, SizeF size)
        {

            return MakeRectMid(pMid, size.Width, size.Height);
        }
        private RectangleF MakeRectMid(PointF pMid, float size)
        {
            return MakeRectMid(pMid, size, size);
        }

        /// <summary>
        /// Draws one contour's paths in world millimetres. It shifts the page's X middle to the
        /// paper centre and the winding band to the vertical centre, then flips Y so that up in the
        /// model is up on paper.
        /// </summary>
        private void PrintContourItems(PrintPageEventArgs e, ContourPrintItem printItem, BoundsXYZ pageBounds)
        {
            var graphics = e.Graphics;
            
            var xMid = pageBounds.Mid().X;

            float windingLength = (float)printerPages.WindingLength();

           
          
            var dxValue = (-(xMid-0.5f * paperSizeMM.Width));
            var dyValue = -0.5f * paperSizeMM.Height - 0.5f * windingLength;

            // The reset is needed because the previous item or the page decorations may have left
            // another transform in place.
            graphics.ResetTransform();
            graphics.TranslateTransform(dxValue, dyValue);

            graphics.ScaleTransform(1, -1, MatrixOrder.Append);

            foreach (var path in printItem.GraphicsPaths)
            {
                graphics.DrawPath(blackPen, path);
            }

        }

        /// <summary>
        /// The index equals the count once every page has been drawn, and a print run in that state
        /// prints nothing until the index is reset.
        /// </summary>
        private bool HasMorePages()
        {
            return CurrentPageIndex < printerPages.Pages.Count;
        }

        
    }
}
