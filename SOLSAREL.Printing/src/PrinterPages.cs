using SOLSAREL.Models;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace SOLSAREL.Printing
{
    /// <summary>
    /// Picks one paper size for the whole tube and packs the contours into pages no wider than that
    /// paper.
    /// </summary>
    public class PrinterPages
    {
        private TubeCamItem TubeCamItem { get; }
        public bool IsValid => PaperSize != null;
        public PaperSize PaperSize { get; private set; }
        public List<PrintPage> Pages { get;  } = new List<PrintPage>();

        public PrinterPages(TubeCamItem tubeCamItem)
        {
            TubeCamItem = tubeCamItem;

            // The margin is in mm and gets added to the winding length before choosing the paper
            // height.
            var maxDist = 30;//wenn die Winding Länge in etwa gleich der Papierlänge ist so können entweder 2 verschiedene Schliffe
                             //auf ein Bild passen oder einer wird abgeschnitten, deshalb hier die Papierlänge etwas vergrößen.
            
            PaperSize = GetPaperSize(WindingLength()+maxDist,allowedKind);

            // If no allowed paper size is tall enough, there are no pages and IsValid stays false.
            if (PaperSize != null)
            {
                var contourItems = TubeCamItem.Contours.Children.ToList();

                foreach (var contourItem in contourItems)
                {
                    if (contourItem.HasPath)
                    {
                        Add(contourItem);
                    }
                }

                // Sorting comes after all the adds, because pages are filled in the order the
                // contours arrive.
                Pages.Sort(ComparePage);
            }


        }

        private PaperSize GetPaperKind(PaperKind kind)
        {
            PrinterSettings settings = new PrinterSettings();

            var paperSize = settings.PaperSizes.Cast<PaperSize>().AsQueryable().Where(paperSize => paperSize.Kind == kind).FirstOrDefault();
            return paperSize;
        }

        /// <summary>
        /// Only these kinds are considered. The smallest one that is tall enough wins, whatever its
        /// order in the list.
        /// </summary>
        private static List<PaperKind> allowedKind = new List<PaperKind>()
        {
            PaperKind.A4,PaperKind.A3,PaperKind.A2//erste Größe welche ausreichend groß ist
        };

        /// <summary>
        /// Compares heights in mm against the wanted height and keeps the shortest size that still
        /// fits. It uses whatever the default printer reports, so the result depends on that
        /// printer.
        /// </summary>
        private PaperSize GetPaperSize(double wantedPageHeigh, List<PaperKind> allowedKind)
        {
            PrinterSettings settings = new PrinterSettings();

            var paperSizes = settings.PaperSizes.Cast<PaperSize>().AsQueryable().ToList();

            PaperSize result = null;
            foreach (var paperSize in paperSizes)
            {
                // Mono reports the ISO sizes of a CUPS printer as Custom, under their names.
                if (allowedKind.Contains(paperSize.Kind) || allowedKind.Any(k => k.ToString() == paperSize.PaperName))
                {
                    var h = paperSize.Height.PaperToMM();
                    if (h >= wantedPageHeigh)
                    {
                        if (result == null)
                        {
                            result = paperSize;//erste verwendbare  Größe
                        }
                        else
                        {
                            if (h < result.Height.PaperToMM())
                            {
                                result = paperSize; //kleiner => verwende da
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Orders pages by the centre X of their bounds, left to right along the unrolled tube.
        /// Nearly equal centres count as equal.
        /// </summary>
        int ComparePage(PrintPage x, PrintPage y)
        {
            //just try to sort to have printed pages in good order
            var x1 = x.BoundsXYZ().X.Mid;
            var x2 = y.BoundsXYZ().X.Mid;

            if (GALRERIO.Cad.CCUtils.CompareExtensions.EqualValue(x1, x2))
            {
                return 0;
            }
            else if (x1 > x2)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// First fit: the contour goes onto the first page where it keeps the page narrower than
        /// the paper width, otherwise onto a new page.
        /// </summary>
        public void Add(ContourItem contourItem)
        {
            //try to add print item to existing pages
            foreach (var page in Pages)
            {
                if (page.CanAdd(contourItem, PaperSize.Width.PaperToMM()))
                {
                    page.Add(contourItem);
                    return;
                }
            }
            //no permissible page found make a new page
            Pages.Add(new PrintPage(contourItem, WindingLength()));
        }

        public double WindingLength()
        {
            return TubeCamItem.WindingLength();
        }
    }
}
