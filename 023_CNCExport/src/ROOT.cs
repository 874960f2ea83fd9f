/*
 * Turns the ROOT model (a DOCUMENT and an ORDER) into export files in three ways.
 * SaveUXML700Settings serializes the whole object as XML. SaveUXML600Settings and
 * SaveUXML52cSettings instead build a fixed-width text file, section by section, in a
 * StringBuilder from ORDER.SLABDATE, and write it only once it is complete. Both text writers
 * share the field formatters below, which pad or cut each value to a width followed by one
 * separating space; getValueInfo and getSignedValueInfo also raise FailedDueToExcessiveDigits when
 * they cut. Bar records come from HandleUXML600Rodstocks or HandleUXML52cRodstocks, called once
 * for the slab's own bars and again for each steel mat's bars. Validation failures return before
 * the file is written, and caught exceptions are shown in a message box and returned as
 * InvalidDirectory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Xml.Serialization;
using CNCExport.UniCAMEntity700;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using RalraNia;
using CNCExport.Utils;

namespace CNCExport
{
    /// <summary>
    /// ROOT class for exporting custom UXML based on UniCAM.
    /// </summary>
    public class ROOT
    {
        /// <summary>
        /// Localised format strings, looked up once when the class is first used. This one is
        /// formatted with the file path first and the exception message second.
        /// </summary>
        private static readonly string _noAccessError = Localisation.Localise("noAccessError");
        /// <summary>
        /// Formatted with the full exception text first and the file path second, which is the
        /// reverse of the argument order used for _noAccessError.
        /// </summary>
        private static readonly string _unableToSaveError = Localisation.Localise("unableToSaveError");

        /// <summary>
        /// Result of every save method. The text writers choose TooManyDigits only after the file
        /// has been written, so that outcome still leaves a file on disk. The other failure values
        /// mean nothing was written by that call.
        /// </summary>
        public enum saveOutcome
        {
            /// <summary>
            /// Zero, so a default saveOutcome reads as success.
            /// </summary>
            Succeeded = 0,
            /// <summary>
            /// Returned by the 52c writer as soon as a coordinate it checks is below zero. The text
            /// built so far is dropped.
            /// </summary>
            Negative52,
            /// <summary>
            /// The file was written, but at least one number was cut to fit its field.
            /// </summary>
            TooManyDigits,
            /// <summary>
            /// Returned by the 600 writer when a bar has a Z coordinate below zero. It is checked
            /// before that bar block is appended.
            /// </summary>
            NegativeZ,
            /// <summary>
            /// Every caught exception maps here, not only directory problems. A message box is
            /// shown first.
            /// </summary>
            InvalidDirectory,
            /// <summary>
            /// Used when isNull reports that the FileInfo or its Directory is missing, before any
            /// disk access.
            /// </summary>
            Failed,
            // The names the machine-data exporter (043) uses for the same outcomes.
            Success = Succeeded,
            /// <summary>
            /// Each alias shares the integer value of the member it names, so comparing against
            /// either name gives the same result.
            /// </summary>
            UXML52rejected = Negative52,
            UXMLTooManyDigits = TooManyDigits,
            /// <summary>
            /// Exception is only another name for InvalidDirectory; no separate value exists for a
            /// thrown exception.
            /// </summary>
            Exception = InvalidDirectory

        };

        /// <summary>
        /// False by default, this signifies that a saved UXML file exceeded the maximum amount if digits allowed for a field and that this had to be truncated.
        /// </summary>
        [XmlIgnore]
        public bool FailedDueToExcessiveDigits;

        /// <summary>
        /// Initialised here, so a new ROOT never holds a null DOCUMENT or ORDER. Only the XML
        /// serializer in SaveUXML700Settings writes DOCUMENT; the text writers read only ORDER.
        /// </summary>
        public ItDocument DOCUMENT = new ItDocument();
        /// <summary>
        /// Source of every field written by the 600 and 52c text writers, reached through
        /// ORDER.SLABDATE and its SLABDATE_PART.
        /// </summary>
        public ItOrder ORDER = new ItOrder();

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build ROOT. Both field
        /// initialisers above run before this empty body.
        /// </summary>
        public ROOT()
        {
            
        }

        /// <summary>
        ///     Saves ROOT post parameter set, without labels, suffixes or prefixes.
        /// </summary>
        public saveOutcome SaveUXML700Settings(FileInfo fileInfo, bool append)
        {
            // Declared outside the try so the finally block can close it. It stays null if the
            // method returns or throws before the StreamWriter is created.
            StreamWriter writer = null;

            // A missing FileInfo ends the call before the try, so no message box appears for this
            // case.
            if (fileInfo.isNull())
            {
                return saveOutcome.Failed;
            }

            // Everything from directory creation to serialization runs inside this try. Any
            // failure there is turned into a message box plus InvalidDirectory.
            try
            {

                //save UXML

                DirectoryInfo dirInfo = fileInfo.Directory;

                // FileInfo.Directory has no parent for a bare root path; that case is reported as
                // Failed, not as an exception.
                if (dirInfo.isNull())
                {
                    return saveOutcome.Failed;
                }
                // Missing folders are created, including intermediate ones, so a path into a new
                // folder tree can still be saved.
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                // A fresh FileInfo reads Exists now, instead of relying on any state cached
                // earlier in fileInfo.
                var tempFileInfo = new FileInfo(fileInfo.FullName);

                FileStream stream = null;

                // A missing file is created empty and its handle closed straight away. This way no
                // open stream competes with the StreamWriter below. An existing file is left
                // untouched at this point.
                if (!tempFileInfo.Exists)
                {
                    stream = tempFileInfo.Create();
                    if (!ReferenceEquals(stream, null))
                    {
                        stream.Close();
                    }
                }

                // Serializes the public fields and properties of ROOT, including DOCUMENT and
                // ORDER. It skips FailedDueToExcessiveDigits because that field is marked
                // XmlIgnore.
                var xmls = new XmlSerializer(typeof(ROOT));

                // With append true, the XML document is added after whatever the file already
                // holds. With false, the file is overwritten.
                writer = new StreamWriter(fileInfo.FullName, append);


                // The serializer writes through the writer. The writer is flushed and closed only
                // in the finally block, so the data reaches disk there.
                xmls.Serialize(writer, this);

            }
            catch (UnauthorizedAccessException e)
            {
                // Access-denied errors get the specific message, with the path and the system
                // message.
                MessageBox.Show(string.Format(_noAccessError, fileInfo.FullName, e.Message));
                return saveOutcome.InvalidDirectory;
            }
            catch (Exception e)
            {
                // Any other failure, such as an XML serialization error or an IO error, shows the
                // full exception text.
                MessageBox.Show(string.Format(_unableToSaveError, e.ToString(), fileInfo.FullName));
                return saveOutcome.InvalidDirectory;
            }
            finally
            {
                // Runs on success, on exceptions and on the early Failed return inside the try. On
                // that early return the writer is still null, so nothing is closed.
                if (!ReferenceEquals(writer, null))
                {
                    writer.Close();
                }
            }

            // This writer never returns TooManyDigits, because XML serialization does not go
            // through the digit-limited formatters.
            return saveOutcome.Succeeded;
        }

        /// <summary>
        /// Appends one RODSTOCK section: the header, the version, a bar count, then two to four
        /// lines per bar. It does not check coordinates. The caller runs HasNegativeZ first and
        /// must pass a non-null rodstocks.
        /// </summary>
        public void HandleUXML600Rodstocks(string version, StringBuilder sb, ItRodstocks rodstocks)
        {
            sb.AppendLine("RODSTOCK");
            sb.AppendLine(version);
            // Terminal count field of three digits: seven bars give 007. A count above 999 is cut
            // and sets FailedDueToExcessiveDigits.
            sb.AppendLine(getValueInfo(rodstocks.RODSTOCK.Count().ToString(), 3, true));
            // One-based running number written at the start of each bar's first line.
            int i = 0;
            foreach (ItRodstock rodstock in rodstocks.RODSTOCK)
            {
                i += 1;
                // An empty QUALITY is replaced in the model object itself, so later saves see the
                // default too. A null QUALITY is not replaced, and QUALITY.ToString() below then
                // throws; the calling save method's catch handles that.
                if (rodstock.QUALITY == "")
                {
                    rodstock.QUALITY = "BST500S   ";
                }
                // First bar line. X and Y are rounded to whole numbers and written with a sign.
                // For example, X 1234.6 becomes 1235, written as +01235 followed by the separator
                // space. Z is a fixed +00000 field here; the real Z goes on the second line.
                sb.AppendLine(getValueInfo(i.ToString(), 3) + "000 0 " + getFormattedInfo(rodstock.QUALITY.ToString(), 10) + "00001 " + getValueInfo(rodstock.DIAMETER.ToString(), 3) + getValueInfo(rodstock.LENGTH.ToString(), 5) + getSignedValueInfo((int)Math.Round(rodstock.COORDS.X), 5) + getSignedValueInfo((int)Math.Round(rodstock.COORDS.Y), 5) + "+00000 " + getSignedValueInfo(rodstock.ANGLE, 3) + Util.Repeat(" ", 11) + "0");
                ItTerminalHook terminalHook = rodstock.TERMINAL_HOOK;
                ItBending bending = rodstock.BENDING;
                // Three-digit flag that tells what follows the second line: 000 for nothing, 001
                // for a terminal hook, 002 for bending only.
                string terminalHookBending = "000";
                // A hook wins over bending when choosing the flag. If both exist, the flag is 001,
                // yet the hook line and the bending lines below are both still written.
                if (terminalHook != null)
                {
                    terminalHookBending = "001";
                }
                else
                {
                    if (bending != null)
                    {
                        terminalHookBending = "002";
                    }
                }
                // Second bar line. Z goes through getValueInfo, which drops a leading minus, and
                // the flag is appended directly after that field's trailing space.
                sb.AppendLine("000 000 000 00000 00000 " + getValueInfo(rodstock.COORDS.Z.ToString(), 5) + terminalHookBending);

                // Hook line: five fields for the start end, five for the finish end, then the
                // rounded hook angle as the signed terminal field.
                if (terminalHook != null)
                {
                    sb.AppendLine("000 " + getValueInfo(terminalHook.START.LENGTH_1.ToString(), 5) + getValueInfo(terminalHook.START.LENGTH_2.ToString(), 5) + getValueInfo(terminalHook.START.LENGTH_3.ToString(), 5) + getValueInfo(terminalHook.START.HEIGHT.ToString(), 5) + getValueInfo(terminalHook.START.ANGLE.ToString(), 3) + "000 " + getValueInfo(terminalHook.END.LENGTH_1.ToString(), 5) + getValueInfo(terminalHook.END.LENGTH_2.ToString(), 5) + getValueInfo(terminalHook.END.LENGTH_3.ToString(), 5) + getValueInfo(terminalHook.END.HEIGHT.ToString(), 5) + getValueInfo(terminalHook.END.ANGLE.ToString(), 3) + getSignedValueInfo((int)Math.Round(terminalHook.ANGLE), 3, true));
                }

                if (bending != null)
                {
                    // Fixed line that opens the bending record, ahead of the segment list.
                    sb.AppendLine("000 01");
                    // Collects every segment's length and angle so they can follow the segment
                    // count on a single line.
                    StringBuilder lengthsAndAngles = new StringBuilder();
                    foreach (ItSegment segment in bending.SEGMENT)
                    {
                        // Only the segment at the last index gets a terminal angle field, so the
                        // line ends without a trailing space. IndexOf finds the first matching
                        // entry, so the test depends on how the segments compare as equal.
                        if (bending.SEGMENT.IndexOf(segment) == (bending.SEGMENT.Count - 1))
                        {
                            lengthsAndAngles.Append(getValueInfo(segment.LENGTH.ToString(), 5) + getSignedValueInfo((int)Math.Round(segment.ANGLE), 3, true));
                        }
                        else
                        {
                            lengthsAndAngles.Append(getValueInfo(segment.LENGTH.ToString(), 5) + getSignedValueInfo((int)Math.Round(segment.ANGLE), 3));
                        }
                    }
                    // The segment count has two digits; a bend with three segments begins 01 03
                    // and then three length and angle pairs.
                    sb.AppendLine("01 " + getValueInfo(bending.SEGMENT.Count().ToString(), 2) + lengthsAndAngles.ToString());
                }
            }
            // Closes this RODSTOCK section. A STEELMAT caller then writes its own END STEELMAT
            // after it.
            sb.AppendLine("END");
        }

        /// <summary>
        /// Saves ROOT post parameter set, without labels, suffixes or prefixes.
        /// </summary>
        public saveOutcome SaveUXML600Settings(FileInfo fileInfo, bool append)
        {
            // Written as the second line of every section in this format.
            string version = "600";
            if (fileInfo.isNull())
            {
                return saveOutcome.Failed;
            }
            // Anything that throws from here on, including a null SLABDATE, SLABDATE_PART or child
            // collection, ends in the catch blocks as InvalidDirectory.
            try
            {
                //save UXML
                DirectoryInfo dirInfo = fileInfo.Directory;

                if (dirInfo.isNull())
                {
                    return saveOutcome.Failed;
                }

                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                // SLABDATE and SLABDATE_PART are not checked for null; a missing one throws on
                // first use below.
                ItSlabDate SLABDATE = ORDER.SLABDATE;

                ItSlabdatePart SLABDATE_PART = SLABDATE.SLABDATE_PART;

                // The whole file is built in memory first. An early NegativeZ return therefore
                // leaves the target file as it was, although a missing directory may already have
                // been created.
                var sb = new StringBuilder();

                sb.AppendLine("HEADER__");
                sb.AppendLine(version);
                // Order line made of text fields padded with spaces: order number 20 wide,
                // component 5, storey 4, drawing number 8, product 2, and the revision as the
                // 2-wide terminal field.
                sb.AppendLine(getFormattedInfo(ORDER.ORDER_NO, 20) + getFormattedInfo(SLABDATE.COMPONENT, 5) + getFormattedInfo(SLABDATE.STOREY, 4) + getFormattedInfo(SLABDATE.DRAWING_NUMBER, 8) + getFormattedInfo(SLABDATE_PART.PRODUCT, 2) + getFormattedInfo(SLABDATE.REVISION_NUMBER, 2, true));
                // Each project text line is its own 20-wide terminal field. A null line is written
                // as spaces.
                sb.AppendLine(getFormattedInfo(ORDER.PROJECT.TEXTLINE, 20, true));
                sb.AppendLine(getFormattedInfo(ORDER.PROJECT.TEXTLINE2, 20, true));
                sb.AppendLine(getFormattedInfo(ORDER.PROJECT.TEXTLINE3, 20, true));
                sb.AppendLine(getFormattedInfo(ORDER.PROJECT.TEXTLINE4, 20, true));
                // Building site and building owner address blocks follow the same layout: name,
                // street and place 25 wide, post code 8.
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_SITE.NAME, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_SITE.STREET, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_SITE.POST_CODE, 8, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_SITE.PLACE, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_OWNER.NAME, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_OWNER.STREET, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_OWNER.POST_CODE, 8, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_OWNER.PLACE, 25, true));
                sb.AppendLine(getFormattedInfo(SLABDATE.SCETCH_DATE, 10, true));
                // Creator line, 40 wide. The 52c header has no such line.
                sb.AppendLine(getFormattedInfo(SLABDATE.CREATOR, 40, true));
                // Fixed trailer that closes the header values before the section's END.
                sb.AppendLine("0 01 000");
                sb.AppendLine("END");
                sb.AppendLine("SLABDATE");
                sb.AppendLine(version);
                // Element identification line. TRANSPORT_NUMBER and ASSEMBLY_SEQUENCE go through
                // getFormattedInfo, so they are left-aligned and padded with spaces, not zeros.
                // Forty trailing spaces end the line.
                sb.AppendLine(getFormattedInfo(SLABDATE.ELEMENT, 15) + "0 00 " + getFormattedInfo(SLABDATE.PRODUCT_ADDITION, 2) + "00 000 " + getFormattedInfo(SLABDATE.TRANSPORT_NUMBER.ToString(), 5) + getFormattedInfo(SLABDATE.ASSEMBLY_SEQUENCE.ToString(), 3) + getFormattedInfo(SLABDATE.PILE_LEVEL, 3) + getFormattedInfo(SLABDATE.UNLOADING_TYPE, 2) + getFormattedInfo(SLABDATE.MEANS_OF_TRANSPORT, 2) + Util.Repeat(" ", 40));
                // Area is written as 2 whole and 3 decimal digits, and weight as 5 and 1, by
                // getFormattedValueInfo. PRODUCTION_THICKNESS appears twice: once mid-line and
                // once as the terminal field.
                sb.AppendLine(getFormattedValueInfo(SLABDATE_PART.ELEMENT_AREA, 2, 3) + "000 00 00000000 0.000 " + getFormattedValueInfo(SLABDATE_PART.ELEMENT_WEIGHT, 5, 1) + getValueInfo(SLABDATE_PART.PRODUCTION_THICKNESS.ToString(), 4) + "000 000 000 000 000 " + getValueInfo(SLABDATE_PART.PRODUCTION_THICKNESS.ToString(), 4, true));
                // Two-digit layer count as a terminal field; three layers give 03.
                sb.AppendLine(getValueInfo(SLABDATE_PART.LAYER.Count().ToString(), 2, true));
                int i = 0;
                foreach (ItLayer layer in SLABDATE_PART.LAYER)
                {
                    i += 1;
                    // Per-layer line: a one-based index, type, thickness, quality 20 wide, density
                    // as 1.3 digits, volume as 5.1 digits, and INFO as the terminal text field.
                    sb.AppendLine(getValueInfo(i.ToString(), 2) + getFormattedInfo(layer.TYPE, 2) + getValueInfo(layer.THICKNESS.ToString(), 3) + getFormattedInfo(layer.QUALITY.ToString(), 20) + getFormattedValueInfo(layer.DENSITY, 1, 3) + getFormattedValueInfo(layer.VOLUME, 5, 1) + getFormattedInfo(layer.INFO, 20, true));
                }
                // The size fields are unsigned. The iron projections are rounded and signed, 4
                // wide. The zero offset goes through getValueInfo, so a negative offset is written
                // without its minus sign.
                sb.AppendLine(getValueInfo(SLABDATE_PART.MAX_LENGTH.ToString(), 5) + getValueInfo(SLABDATE_PART.MAX_WIDTH.ToString(), 5) + getSignedValueInfo((int)Math.Round(SLABDATE_PART.IRON_PROJECTION.LEFT), 4) + getSignedValueInfo((int)Math.Round(SLABDATE_PART.IRON_PROJECTION.RIGHT), 4) + getSignedValueInfo((int)Math.Round(SLABDATE_PART.IRON_PROJECTION.TOP), 4) + getSignedValueInfo((int)Math.Round(SLABDATE_PART.IRON_PROJECTION.BOTTOM), 4) + "0 00000 0 00000 " + getValueInfo(SLABDATE_PART.ZERO_OFFSET.X.ToString(), 6) + getValueInfo(SLABDATE_PART.ZERO_OFFSET.Y.ToString(), 6) + "+00 +00");
                sb.AppendLine("00000000 0000 0000 0000 00 000000000000000000000000000000");
                // Nine signed 6-wide fields for three project points, each given X, Y and Z. The
                // last field is terminal.
                sb.AppendLine(getSignedValueInfo(SLABDATE.PROJECT_COORDS_1.X, 6) + getSignedValueInfo(SLABDATE.PROJECT_COORDS_1.Y, 6) + getSignedValueInfo(SLABDATE.PROJECT_COORDS_1.Z, 6) + getSignedValueInfo(SLABDATE.PROJECT_COORDS_2.X, 6) + getSignedValueInfo(SLABDATE.PROJECT_COORDS_2.Y, 6) + getSignedValueInfo(SLABDATE.PROJECT_COORDS_2.Z, 6) + getSignedValueInfo(SLABDATE.PROJECT_COORDS_3.X, 6) + getSignedValueInfo(SLABDATE.PROJECT_COORDS_3.Y, 6) + getSignedValueInfo(SLABDATE.PROJECT_COORDS_3.Z, 6, true));
                sb.AppendLine("+00000 +00000 +00000 000");
                // Four 20-space lines of fixed filler before this section's END.
                sb.AppendLine(Util.Repeat(" ", 20));
                sb.AppendLine(Util.Repeat(" ", 20));
                sb.AppendLine(Util.Repeat(" ", 20));
                sb.AppendLine(Util.Repeat(" ", 20));
                sb.AppendLine("END");
                sb.AppendLine("CONTOUR_");
                sb.AppendLine(version);
                // Number of contours as a two-digit terminal field.
                sb.AppendLine(getValueInfo(SLABDATE_PART.CONTOURS.CONTOUR.Count().ToString(), 2, true));
                int j = 0;
                foreach (ItContour contour in SLABDATE_PART.CONTOURS.CONTOUR)
                {
                    j += 1;
                    // Each contour header gives a one-based index and the total number of
                    // elements, counting lines plus arcs. All lines are then written before all
                    // arcs, whatever order the elements had in the source.
                    sb.AppendLine(getValueInfo(j.ToString(), 2) + "00 " + getValueInfo((contour.ARC.Count() + contour.LINE.Count()).ToString(), 2, true));
                    foreach (ItLine line in contour.LINE)
                    {
                        // S record: start and end points as signed 5-wide fields, padded out with
                        // four trailing spaces.
                        sb.AppendLine("S " + getSignedValueInfo(line.START.X, 5) + getSignedValueInfo(line.START.Y, 5) + getSignedValueInfo(line.END.X, 5) + getSignedValueInfo(line.END.Y, 5) + "    ");
                    }

                    foreach (ItArc arc in contour.ARC)
                    {
                        // An arc running from 0 to 360 degrees, as compared by Util.IsEqual, is
                        // written as a full circle K with only its centre and radius. Any other
                        // arc becomes B with its start and end angles.
                        if (Util.IsEqual(arc.START_ANGLE, 0.0) && Util.IsEqual(arc.END_ANGLE, 360.0))
                        {
                            sb.AppendLine("K " + getSignedValueInfo(arc.COORDS.X, 5) + getSignedValueInfo(arc.COORDS.Y, 5) + getValueInfo(arc.RADIUS.ToString(), 5) + "    ");
                        }
                        else
                        {
                            // The angles go through getValueInfo three digits wide; an angle whose
                            // text is longer, such as one with decimals, is cut and sets the
                            // digits flag.
                            sb.AppendLine("B " + getSignedValueInfo(arc.COORDS.X, 5) + getSignedValueInfo(arc.COORDS.Y, 5) + getValueInfo(arc.RADIUS.ToString(), 5) + getValueInfo(arc.START_ANGLE.ToString(), 3) + getValueInfo(arc.END_ANGLE.ToString(), 3) + "    ");
                        }
                    }
                }
                sb.AppendLine("END");
                sb.AppendLine("CUTOUT__");
                sb.AppendLine(version);
                // Number of cutouts as a two-digit terminal field, followed by one header per
                // cutout and then its elements.
                sb.AppendLine(getValueInfo(SLABDATE_PART.CUTOUTS.CUTOUT.Count().ToString(), 2, true));
                int k = 0;
                foreach (ItCutout cutout in SLABDATE_PART.CUTOUTS.CUTOUT)
                {
                    k += 1;
                    // Cutout header: a one-based index, area as 2.3 digits, a 40-zero filler, then
                    // the element count.
                    sb.AppendLine(getValueInfo(k.ToString(), 2) + getFormattedValueInfo(cutout.AREA, 2, 3) + Util.Repeat("0", 40) + " " + getValueInfo((cutout.ARC.Count() + cutout.LINE.Count()).ToString(), 2, true));
                    foreach (ItLine line in cutout.LINE)
                    {
                        sb.AppendLine("S " + getSignedValueInfo(line.START.X, 5) + getSignedValueInfo(line.START.Y, 5) + getSignedValueInfo(line.END.X, 5) + getSignedValueInfo(line.END.Y, 5) + "    ");
                    }

                    // Arcs are encoded the same way as in the contour section: K for a full
                    // circle, B otherwise.
                    foreach (ItArc arc in cutout.ARC)
                    {
                        if (Util.IsEqual(arc.START_ANGLE, 0.0) && Util.IsEqual(arc.END_ANGLE, 360.0))
                        {
                            sb.AppendLine("K " + getSignedValueInfo(arc.COORDS.X, 5) + getSignedValueInfo(arc.COORDS.Y, 5) + getValueInfo(arc.RADIUS.ToString(), 5) + "    ");
                        }
                        else
                        {
                            sb.AppendLine("B " + getSignedValueInfo(arc.COORDS.X, 5) + getSignedValueInfo(arc.COORDS.Y, 5) + getValueInfo(arc.RADIUS.ToString(), 5) + getValueInfo(arc.START_ANGLE.ToString(), 3) + getValueInfo(arc.END_ANGLE.ToString(), 3) + "    ");
                        }
                    }
                }
                sb.AppendLine("END");
                sb.AppendLine("MOUNPART");
                sb.AppendLine(version);
                // Three-digit mount part count, written as the terminal field.
                sb.AppendLine(getValueInfo(SLABDATE_PART.MOUNTPARTS.MOUNTPART.Count().ToString(), 3, true));
                int l = 0;
                foreach (ItMountpart mountpart in SLABDATE_PART.MOUNTPARTS.MOUNTPART)
                {
                    l += 1;
                    // The designation is the 40-wide terminal text field after a fixed run of zero
                    // fields.
                    sb.AppendLine(getValueInfo(l.ToString(), 3) + "000 000 0000000000 " + getFormattedInfo(mountpart.DESIGNATION, 40, true));
                    // Two 20-space filler lines per mount part, matching the filler used in the
                    // header section.
                    sb.AppendLine(Util.Repeat(" ", 20));
                    sb.AppendLine(Util.Repeat(" ", 20));
                    // Centre coordinates are rounded and written with a sign. The line ends with
                    // 04, the number of S edges that follow.
                    sb.AppendLine(getFormattedValueInfo(mountpart.AREA, 2, 3) + getValueInfo(mountpart.THICKNESS.ToString(), 3) + getSignedValueInfo((int)Math.Round(mountpart.COORDS.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.COORDS.Y), 5) + getSignedValueInfo((int)Math.Round(mountpart.COORDS.Z), 5) + "0000 000 " + getValueInfo(mountpart.LENGTH.ToString(), 5) + getValueInfo(mountpart.WIDTH.ToString(), 5) + "04");
                    // The four S lines trace the outline pt1 to pt2, pt2 to pt3, pt3 to pt4, and
                    // back from pt4 to pt1, closing it.
                    sb.AppendLine("S " + getSignedValueInfo((int)Math.Round(mountpart.pt1.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt1.Y), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt2.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt2.Y), 5) + "0000");
                    sb.AppendLine("S " + getSignedValueInfo((int)Math.Round(mountpart.pt2.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt2.Y), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt3.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt3.Y), 5) + "0000");
                    sb.AppendLine("S " + getSignedValueInfo((int)Math.Round(mountpart.pt3.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt3.Y), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt4.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt4.Y), 5) + "0000");
                    sb.AppendLine("S " + getSignedValueInfo((int)Math.Round(mountpart.pt4.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt4.Y), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt1.X), 5) + getSignedValueInfo((int)Math.Round(mountpart.pt1.Y), 5) + "0000");
                }
                sb.AppendLine("END");
                // The slab's bars are checked before any of them is appended, so a NegativeZ
                // result never writes a partial bar block into the file.
                if (HasNegativeZ(SLABDATE_PART.RODSTOCKS))
                {
                    return saveOutcome.NegativeZ;
                }
                HandleUXML600Rodstocks(version, sb, SLABDATE_PART.RODSTOCKS);
                // A REFORCEM block is written only when REINFORCEMENT is present and holds at
                // least one steel mat. Otherwise the file goes straight from the slab's bars to
                // the closing markers.
                if (!(SLABDATE_PART.REINFORCEMENT == null))
                {
                    if (!(SLABDATE_PART.REINFORCEMENT.STEELMAT == null))
                    {
                        if (SLABDATE_PART.REINFORCEMENT.STEELMAT.Count > 0)
                        {
                            sb.AppendLine("REFORCEM");
                            sb.AppendLine(version);
                            sb.AppendLine("0000000000 0000 00000000 1"); // unknown XML attributes
                            sb.AppendLine("END");
                            if (SLABDATE_PART.REINFORCEMENT.STEELMAT.Count > 0)
                            {
                                int mn = 0;
                                // Each steel mat gets its own STEELMAT section with a one-based
                                // number. Its optional bars are nested inside, ahead of END
                                // STEELMAT.
                                foreach (ItSteelMat steelmat in SLABDATE_PART.REINFORCEMENT.STEELMAT)
                                {
                                    mn += 1;
                                    sb.AppendLine("STEELMAT");
                                    sb.AppendLine(version);
                                    // Mat line: the rounded signed position, the one-digit TURN
                                    // and STOP_ON_TURNING_SIDE fields, the designation 20 wide,
                                    // the sizes, and TYPE as the terminal digit.
                                    sb.AppendLine(getValueInfo(mn.ToString(), 2) + getSignedValueInfo((int)Math.Round(steelmat.COORDS.X), 5) + getSignedValueInfo((int)Math.Round(steelmat.COORDS.Y), 5) + getSignedValueInfo((int)Math.Round(steelmat.COORDS.Z), 5) + getValueInfo(steelmat.TURN.ToString(), 1) + getValueInfo(steelmat.STOP_ON_TURNING_SIDE.ToString(), 1) + getFormattedInfo(steelmat.DESIGNATION, 20) + getValueInfo(steelmat.MAX_LENGTH.ToString(), 5) + getValueInfo(steelmat.MAX_WIDTH.ToString(), 5) + getValueInfo(steelmat.TYPE.ToString(), 1, true));
                                    // Two 20-zero filler lines; the 52c mat section has none.
                                    sb.AppendLine("00000000000000000000");
                                    sb.AppendLine("00000000000000000000");
                                    sb.AppendLine("END");
                                    if (!(steelmat.RODSTOCKS == null))
                                    {
                                        // Each mat's bars are checked only when that mat is
                                        // reached. Mats already formatted are dropped together
                                        // with the rest of the buffer on NegativeZ.
                                        if (HasNegativeZ(steelmat.RODSTOCKS))
                                        {
                                            return saveOutcome.NegativeZ;
                                        }
                                        HandleUXML600Rodstocks(version, sb, steelmat.RODSTOCKS);
                                    }
                                    sb.AppendLine("END STEELMAT");
                                }
                            }
                            sb.AppendLine("END REFORCEM");
                        }
                    }
                }
                // The closing markers mirror the nesting: SLABDATE ends first, then the HEADER__
                // that opened the file.
                sb.AppendLine("END SLABDATE");
                sb.AppendLine("END HEADER__");

                // A missing file is created empty and its handle closed right away, before the
                // writer opens it by path.
                FileStream stream = null;

                if (!ReferenceEquals(fileInfo, null))
                {
                    if (!fileInfo.Exists)
                    {
                        stream = fileInfo.Create();
                        if (!ReferenceEquals(stream, null))
                        {
                            stream.Close();
                        }
                    }
                }

                // A StreamWriter opened with only a path replaces any existing content.
                using (StreamWriter writer = new StreamWriter(fileInfo.FullName))
                {
                    // The buffer already ends with a line break, so WriteLine leaves an empty last
                    // line in the file.
                    writer.WriteLine(sb.ToString());
                }
                // The flag is read only after every field has been formatted. The methods here
                // only ever set it to true, so on a reused instance it stays true across saves
                // unless a caller clears it.
                if (FailedDueToExcessiveDigits)
                {
                    return saveOutcome.TooManyDigits;
                }
                else
                {
                    return saveOutcome.Succeeded;
                }

            }
            catch (UnauthorizedAccessException e)
            {
                // Same error reporting as SaveUXML700Settings. Both exception kinds map to
                // InvalidDirectory.
                MessageBox.Show(string.Format(_noAccessError, fileInfo.FullName, e.Message));
                return saveOutcome.InvalidDirectory;
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format(_unableToSaveError, e.ToString(), fileInfo.FullName));
                return saveOutcome.InvalidDirectory;
            }
        }

        /// <summary>
        /// 52c counterpart of HandleUXML600Rodstocks. It returns Negative52 on the first bar with a
        /// negative X, Y or Z, leaving a partly filled buffer that the caller then drops.
        /// </summary>
        public saveOutcome HandleUXML52cRodstocks(string version, StringBuilder sb, ItRodstocks rodstocks)
        {
            sb.AppendLine("RODSTOCK");
            sb.AppendLine(version);
            // Taking the first three characters of the non-terminal field drops its trailing
            // space; twelve bars give 012.
            sb.AppendLine(getValueInfo(rodstocks.RODSTOCK.Count().ToString(), 3).Substring(0, 3));
            int i = 0;
            foreach (ItRodstock rodstock in rodstocks.RODSTOCK)
            {
                // The check runs before the running number is incremented, so numbers stay
                // consecutive up to the bar that fails.
                if (rodstock.COORDS.X < 0 || rodstock.COORDS.Y < 0 || rodstock.COORDS.Z < 0)
                {
                    return saveOutcome.Negative52;
                }
                else
                {
                    i += 1;
                    if (rodstock.QUALITY == "")
                    {
                        // The default quality here is three characters to fit the narrower quality
                        // field, and it is stored into the model just like the 600 default.
                        rodstock.QUALITY = "500";
                    }
                    // Same layout as the 600 bar line except that quality is 3 wide. X and Y still
                    // pass through the signed formatter, so they always carry a + here.
                    sb.AppendLine(getValueInfo(i.ToString(), 3) + "000 0 " + getFormattedInfo(rodstock.QUALITY.ToString(), 3) + "00001 " + getValueInfo(rodstock.DIAMETER.ToString(), 3) + getValueInfo(rodstock.LENGTH.ToString(), 5) + getSignedValueInfo((int)Math.Round(rodstock.COORDS.X), 5) + getSignedValueInfo((int)Math.Round(rodstock.COORDS.Y), 5) + "+00000 " + getSignedValueInfo(rodstock.ANGLE, 3) + Util.Repeat(" ", 11) + "0");
                    ItTerminalHook terminalHook = rodstock.TERMINAL_HOOK;
                    ItBending bending = rodstock.BENDING;
                    string terminalHookBending = "000";
                    if (terminalHook != null)
                    {
                        terminalHookBending = "001";
                    }
                    else
                    {
                        if (bending != null)
                        {
                            terminalHookBending = "002";
                        }
                    }
                    // Z has already been checked non-negative above, so getValueInfo has no sign
                    // to remove here.
                    sb.AppendLine("000 000 000 00000 00000 " + getValueInfo(rodstock.COORDS.Z.ToString(), 5) + terminalHookBending);

                    if (terminalHook != null)
                    {
                        sb.AppendLine("000 " + getValueInfo(terminalHook.START.LENGTH_1.ToString(), 5) + getValueInfo(terminalHook.START.LENGTH_2.ToString(), 5) + getValueInfo(terminalHook.START.LENGTH_3.ToString(), 5) + getValueInfo(terminalHook.START.HEIGHT.ToString(), 5) + getValueInfo(terminalHook.START.ANGLE.ToString(), 3) + "000 " + getValueInfo(terminalHook.END.LENGTH_1.ToString(), 5) + getValueInfo(terminalHook.END.LENGTH_2.ToString(), 5) + getValueInfo(terminalHook.END.LENGTH_3.ToString(), 5) + getValueInfo(terminalHook.END.HEIGHT.ToString(), 5) + getValueInfo(terminalHook.END.ANGLE.ToString(), 3) + getSignedValueInfo((int)Math.Round(terminalHook.ANGLE), 3, true));
                    }

                    // Bending lines match the 600 layout, with the last segment's angle as the
                    // terminal field.
                    if (bending != null)
                    {
                        sb.AppendLine("000 01");
                        StringBuilder lengthsAndAngles = new StringBuilder();
                        foreach (ItSegment segment in bending.SEGMENT)
                        {
                            if (bending.SEGMENT.IndexOf(segment) == (bending.SEGMENT.Count - 1))
                            {
                                lengthsAndAngles.Append(getValueInfo(segment.LENGTH.ToString(), 5) + getSignedValueInfo((int)Math.Round(segment.ANGLE), 3, true));
                            }
                            else
                            {
                                lengthsAndAngles.Append(getValueInfo(segment.LENGTH.ToString(), 5) + getSignedValueInfo((int)Math.Round(segment.ANGLE), 3));
                            }
                        }
                        sb.AppendLine("01 " + getValueInfo(bending.SEGMENT.Count().ToString(), 2) + lengthsAndAngles.ToString());
                    }
                }
            }
            sb.AppendLine("END");
            // Reaching here means every bar passed the coordinate check. The caller only compares
            // against Negative52.
            return saveOutcome.Succeeded;
        }

        /// <summary>
        /// Saves ROOT post parameter set, without labels, suffixes or prefixes.
        /// </summary>
        public saveOutcome SaveUXML52cSettings(FileInfo fileInfo, bool append)
        {
            // Version text written on the second line of every section in this format.
            string version = "502";
            if (fileInfo.isNull())
            {
                return saveOutcome.Failed;
            }
            try
            {
                var xmls = new XmlSerializer(typeof (ROOT));

                //save UXML
                DirectoryInfo dirInfo = fileInfo.Directory;

                if (dirInfo.isNull())
                {
                    return saveOutcome.Failed;
                }

                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                ItSlabDate SLABDATE = ORDER.SLABDATE;

                ItSlabdatePart SLABDATE_PART = SLABDATE.SLABDATE_PART;

                var sb = new StringBuilder();

                sb.AppendLine("HEADER__");
                sb.AppendLine(version);
                // The order number is only 8 wide, followed by two extra spaces. The line has no
                // revision field and ends with 43 spaces.
                sb.AppendLine(getFormattedInfo(ORDER.ORDER_NO, 8) + "  " + getFormattedInfo(SLABDATE.COMPONENT, 5) + getFormattedInfo(SLABDATE.STOREY, 4) + getFormattedInfo(SLABDATE.DRAWING_NUMBER, 8) + getFormattedInfo(SLABDATE_PART.PRODUCT, 2) + Util.Repeat(" ", 43));
                sb.AppendLine(getFormattedInfo(ORDER.PROJECT.TEXTLINE, 20, true));
                sb.AppendLine(getFormattedInfo(ORDER.PROJECT.TEXTLINE2, 20, true));
                sb.AppendLine(getFormattedInfo(ORDER.PROJECT.TEXTLINE3, 20, true));
                sb.AppendLine(getFormattedInfo(ORDER.PROJECT.TEXTLINE4, 20, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_SITE.NAME, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_SITE.STREET, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_SITE.POST_CODE, 8, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_SITE.PLACE, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_OWNER.NAME, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_OWNER.STREET, 25, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_OWNER.POST_CODE, 8, true));
                sb.AppendLine(getFormattedInfo(ORDER.BUILDING_OWNER.PLACE, 25, true));
                // The sketch date closes the header values; no creator line follows in this
                // format.
                sb.AppendLine(getFormattedInfo(SLABDATE.SCETCH_DATE, 10, true));
                sb.AppendLine("0 01 000");
                sb.AppendLine("END");
                sb.AppendLine("SLABDATE");
                sb.AppendLine(version);
                // The element and transport number are only 3 wide here, against 15 and 5 in the
                // 600 layout, so longer text is cut without any flag.
                sb.AppendLine(getFormattedInfo(SLABDATE.ELEMENT, 3) + "0 00 " + getFormattedInfo(SLABDATE.PRODUCT_ADDITION, 2) + "00 000 " + getFormattedInfo(SLABDATE.TRANSPORT_NUMBER.ToString(), 3) + getFormattedInfo(SLABDATE.ASSEMBLY_SEQUENCE.ToString(), 3) + getFormattedInfo(SLABDATE.PILE_LEVEL, 3) + getFormattedInfo(SLABDATE.UNLOADING_TYPE, 2) + getFormattedInfo(SLABDATE.MEANS_OF_TRANSPORT, 2) + Util.Repeat(" ", 4));
                sb.AppendLine(getFormattedValueInfo(SLABDATE_PART.ELEMENT_AREA, 2, 3) + "000 00 00000000 0.000 " + getFormattedValueInfo(SLABDATE_PART.ELEMENT_WEIGHT, 5, 1) + getValueInfo(SLABDATE_PART.PRODUCTION_THICKNESS.ToString(), 4) + "000 000 000 000 000 " + getValueInfo(SLABDATE_PART.PRODUCTION_THICKNESS.ToString(), 4, true));
                // Fixed line that only this format writes between the area line and the layer
                // count.
                sb.AppendLine("000 00000000 0.000 00000.0 000 00000000 0.000 00000.0");
                // Taking the first two characters drops the separator space, giving the same
                // two-digit count as a terminal field would.
                sb.AppendLine(getValueInfo(SLABDATE_PART.LAYER.Count().ToString(), 2).Substring(0, 2));
                int i = 0;
                foreach (ItLayer layer in SLABDATE_PART.LAYER)
                {
                    i += 1;
                    // Quality is 8 wide, volume is the terminal field, and the layer INFO text is
                    // not written in this format.
                    sb.AppendLine(getValueInfo(i.ToString(), 2) + getFormattedInfo(layer.TYPE, 2) + getValueInfo(layer.THICKNESS.ToString(), 3) + getFormattedInfo(layer.QUALITY.ToString(), 8) + getFormattedValueInfo(layer.DENSITY, 1, 3) + getFormattedValueInfo(layer.VOLUME, 5, 1, true));
                }
                // Besides the four extra zero fields at the end, the layout matches the 600 size
                // line.
                sb.AppendLine(getValueInfo(SLABDATE_PART.MAX_LENGTH.ToString(), 5) + getValueInfo(SLABDATE_PART.MAX_WIDTH.ToString(), 5) + getSignedValueInfo((int)Math.Round(SLABDATE_PART.IRON_PROJECTION.LEFT), 4) + getSignedValueInfo((int)Math.Round(SLABDATE_PART.IRON_PROJECTION.RIGHT), 4) + getSignedValueInfo((int)Math.Round(SLABDATE_PART.IRON_PROJECTION.TOP), 4) + getSignedValueInfo((int)Math.Round(SLABDATE_PART.IRON_PROJECTION.BOTTOM), 4) + "0 00000 0 00000 " + getValueInfo(SLABDATE_PART.ZERO_OFFSET.X.ToString(), 6) + getValueInfo(SLABDATE_PART.ZERO_OFFSET.Y.ToString(), 6) + "+00 +00 000 000");
                // Two lines of fixed zero filler follow the size line.
                sb.AppendLine("00000 00000 00000 00000 00000 00000 00000 00000");
                sb.AppendLine("00000000 0000 0000 0000 00 000000000000000000000000000000");
                // Project coordinates are unsigned here: getValueInfo strips any leading minus,
                // and no negative check is made on them.
                sb.AppendLine(getValueInfo(SLABDATE.PROJECT_COORDS_1.X.ToString(), 6) + getValueInfo(SLABDATE.PROJECT_COORDS_1.Y.ToString(), 6) + getValueInfo(SLABDATE.PROJECT_COORDS_1.Z.ToString(), 6) + getValueInfo(SLABDATE.PROJECT_COORDS_2.X.ToString(), 6) + getValueInfo(SLABDATE.PROJECT_COORDS_2.Y.ToString(), 6) + getValueInfo(SLABDATE.PROJECT_COORDS_2.Z.ToString(), 6) + getValueInfo(SLABDATE.PROJECT_COORDS_3.X.ToString(), 6) + getValueInfo(SLABDATE.PROJECT_COORDS_3.Y.ToString(), 6) + getValueInfo(SLABDATE.PROJECT_COORDS_3.Z.ToString(), 6, true));
                sb.AppendLine("END");
                sb.AppendLine("CONTOUR_");
                sb.AppendLine(version);
                sb.AppendLine(getValueInfo(SLABDATE_PART.CONTOURS.CONTOUR.Count().ToString(), 2).Substring(0, 2));
                int j = 0;
                foreach (ItContour contour in SLABDATE_PART.CONTOURS.CONTOUR)
                {
                    j += 1;
                    sb.AppendLine(getValueInfo(j.ToString(), 2) + "00 " + getValueInfo((contour.ARC.Count() + contour.LINE.Count()).ToString(), 2, true));
                    foreach (ItLine line in contour.LINE)
                    {
                        // Any negative endpoint aborts the whole save with Negative52. The
                        // coordinates are then written unsigned, since they are known to be
                        // non-negative.
                        if (line.START.X < 0 || line.START.Y < 0 || line.END.X < 0 || line.END.Y < 0)
                        {
                            return saveOutcome.Negative52;
                        }
                        else
                        {
                            sb.AppendLine("S " + getValueInfo(line.START.X.ToString(), 5) + getValueInfo(line.START.Y.ToString(), 5) + getValueInfo(line.END.X.ToString(), 5) + getValueInfo(line.END.Y.ToString(), 5) + "    ");
                        }
                    }

                    foreach (ItArc arc in contour.ARC)
                    {
                        // Only the arc centre is checked; radius and angles go to the formatter as
                        // they are.
                        if (arc.COORDS.X < 0 || arc.COORDS.Y < 0)
                        {
                            return saveOutcome.Negative52;
                        }
                        else
                        {
                            if (Util.IsEqual(arc.START_ANGLE, 0.0) && Util.IsEqual(arc.END_ANGLE, 360.0))
                            {
                                sb.AppendLine("K " + getValueInfo(arc.COORDS.X.ToString(), 5) + getValueInfo(arc.COORDS.Y.ToString(), 5) + getValueInfo(arc.RADIUS.ToString(), 5) + "    ");
                            }
                            else
                            {
                                sb.AppendLine("B " + getValueInfo(arc.COORDS.X.ToString(), 5) + getValueInfo(arc.COORDS.Y.ToString(), 5) + getValueInfo(arc.RADIUS.ToString(), 5) + getValueInfo(arc.START_ANGLE.ToString(), 3) + getValueInfo(arc.END_ANGLE.ToString(), 3) + "    ");
                            }
                        }
                    }
                }
                sb.AppendLine("END");
                sb.AppendLine("CUTOUT__");
                sb.AppendLine(version);
                sb.AppendLine(getValueInfo(SLABDATE_PART.CUTOUTS.CUTOUT.Count().ToString(), 2).Substring(0, 2));
                int k = 0;
                foreach (ItCutout cutout in SLABDATE_PART.CUTOUTS.CUTOUT)
                {
                    k += 1;
                    // Cutout header without the 40-zero filler found in the 600 layout.
                    sb.AppendLine(getValueInfo(k.ToString(), 2) + getFormattedValueInfo(cutout.AREA, 2, 3) + getValueInfo((cutout.ARC.Count() + cutout.LINE.Count()).ToString(), 2, true));
                    foreach (ItLine line in cutout.LINE)
                    {
                        if (line.START.X < 0 || line.START.Y < 0 || line.END.X < 0 || line.END.Y < 0)
                        {
                            return saveOutcome.Negative52;
                        }
                        else
                        {
                            sb.AppendLine("S " + getValueInfo(line.START.X.ToString(), 5) + getValueInfo(line.START.Y.ToString(), 5) + getValueInfo(line.END.X.ToString(), 5) + getValueInfo(line.END.Y.ToString(), 5) + "    ");
                        }
                    }

                    foreach (ItArc arc in cutout.ARC)
                    {
                        if (arc.COORDS.X < 0 || arc.COORDS.Y < 0)
                        {
                            return saveOutcome.Negative52;
                        }
                        else
                        {
                            if (Util.IsEqual(arc.START_ANGLE, 0.0) && Util.IsEqual(arc.END_ANGLE, 360.0))
                            {
                                sb.AppendLine("K " + getValueInfo(arc.COORDS.X.ToString(), 5) + getValueInfo(arc.COORDS.Y.ToString(), 5) + getValueInfo(arc.RADIUS.ToString().ToString(), 5) + "    ");
                            }
                            else
                            {
                                sb.AppendLine("B " + getValueInfo(arc.COORDS.X.ToString(), 5) + getValueInfo(arc.COORDS.Y.ToString(), 5) + getValueInfo(arc.RADIUS.ToString(), 5) + getValueInfo(arc.START_ANGLE.ToString(), 3) + getValueInfo(arc.END_ANGLE.ToString(), 3) + "    ");
                            }
                        }
                    }
                }
                sb.AppendLine("END");
                sb.AppendLine("MOUNPART");
                sb.AppendLine(version);
                sb.AppendLine(getValueInfo(SLABDATE_PART.MOUNTPARTS.MOUNTPART.Count().ToString(), 3).Substring(0, 3));
                int l = 0;
                foreach (ItMountpart mountpart in SLABDATE_PART.MOUNTPARTS.MOUNTPART)
                {
                    // All four outline points, including Z, must be non-negative; the first point
                    // that fails ends the save. COORDS itself is not checked.
                    if (mountpart.pt1.X < 0 || mountpart.pt1.Y < 0 || mountpart.pt1.Z < 0)
                    {
                        return saveOutcome.Negative52;
                    }
                    else if (mountpart.pt2.X < 0 || mountpart.pt2.Y < 0 || mountpart.pt2.Z < 0)
                    {
                        return saveOutcome.Negative52;
                    }
                    else if (mountpart.pt3.X < 0 || mountpart.pt3.Y < 0 || mountpart.pt3.Z < 0)
                    {
                        return saveOutcome.Negative52;
                    }
                    else if (mountpart.pt4.X < 0 || mountpart.pt4.Y < 0 || mountpart.pt4.Z < 0)
                    {
                        return saveOutcome.Negative52;
                    }
                    else
                    { 
                        l += 1;
                        sb.AppendLine(getValueInfo(l.ToString(), 3) + "000 000 0000000000 " + getFormattedInfo(mountpart.DESIGNATION, 40, true));
                        // Only COORDS.Z is written here, 3 wide and unrounded. There are no filler
                        // lines and no X or Y centre fields.
                        sb.AppendLine(getFormattedValueInfo(mountpart.AREA, 2, 3) + getValueInfo(mountpart.THICKNESS.ToString(), 3) + getValueInfo(mountpart.COORDS.Z.ToString(), 3) + "0000 000 " + getValueInfo(mountpart.LENGTH.ToString(), 5) + getValueInfo(mountpart.WIDTH.ToString(), 5) + "04");
                        // The outline edges are rounded and written unsigned, tracing pt1 to pt2,
                        // pt2 to pt3, pt3 to pt4 and pt4 to pt1.
                        sb.AppendLine("S " + getValueInfo(((int)Math.Round(mountpart.pt1.X)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt1.Y)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt2.X)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt2.Y)).ToString(), 5) + "0000");
                        sb.AppendLine("S " + getValueInfo(((int)Math.Round(mountpart.pt2.X)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt2.Y)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt3.X)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt3.Y)).ToString(), 5) + "0000");
                        sb.AppendLine("S " + getValueInfo(((int)Math.Round(mountpart.pt3.X)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt3.Y)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt4.X)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt4.Y)).ToString(), 5) + "0000");
                        sb.AppendLine("S " + getValueInfo(((int)Math.Round(mountpart.pt4.X)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt4.Y)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt1.X)).ToString(), 5) + getValueInfo(((int)Math.Round(mountpart.pt1.Y)).ToString(), 5) + "0000");
                    }
                }
                sb.AppendLine("END");
                // A bar failure stops the save before the file is touched; a Succeeded result lets
                // the writer carry on.
                if (HandleUXML52cRodstocks(version, sb, SLABDATE_PART.RODSTOCKS) == saveOutcome.Negative52)
                {
                    return saveOutcome.Negative52;
                }
                if (!(SLABDATE_PART.REINFORCEMENT == null))
                {
                    if (!(SLABDATE_PART.REINFORCEMENT.STEELMAT == null))
                    {
                        if (SLABDATE_PART.REINFORCEMENT.STEELMAT.Count > 0)
                        {
                            sb.AppendLine("REFORCEM");
                            sb.AppendLine(version);
                            // Same fixed reinforcement line as the 600 format.
                            sb.AppendLine("0000000000 0000 00000000 1"); // unknown XML attributes
                            sb.AppendLine("END");
                            if (SLABDATE_PART.REINFORCEMENT.STEELMAT.Count > 0)
                            {
                                int mn = 0;
                                foreach (ItSteelMat steelmat in SLABDATE_PART.REINFORCEMENT.STEELMAT)
                                {
                                    mn += 1;
                                    sb.AppendLine("STEELMAT");
                                    sb.AppendLine(version);
                                    // The mat line keeps signed, rounded coordinates, and the mat
                                    // position is not checked for negatives; only its bars are.
                                    sb.AppendLine(getValueInfo(mn.ToString(), 2) + getSignedValueInfo((int)Math.Round(steelmat.COORDS.X), 5) + getSignedValueInfo((int)Math.Round(steelmat.COORDS.Y), 5) + getSignedValueInfo((int)Math.Round(steelmat.COORDS.Z), 5) + getValueInfo(steelmat.TURN.ToString(), 1) + getValueInfo(steelmat.STOP_ON_TURNING_SIDE.ToString(), 1) + getFormattedInfo(steelmat.DESIGNATION, 20) + getValueInfo(steelmat.MAX_LENGTH.ToString(), 5) + getValueInfo(steelmat.MAX_WIDTH.ToString(), 5) + getValueInfo(steelmat.TYPE.ToString(), 1, true));
                                    // Unlike the 600 layout, the mat line is followed directly by
                                    // END, with no filler lines.
                                    sb.AppendLine("END");
                                    if (!(steelmat.RODSTOCKS == null))
                                    {
                                        // Each mat's bars are validated as they are written, and
                                        // the first negative coordinate ends the save.
                                        if (HandleUXML52cRodstocks(version, sb, steelmat.RODSTOCKS) == saveOutcome.Negative52)
                                        {
                                            return saveOutcome.Negative52;
                                        }
                                    }
                                    sb.AppendLine("END STEELMAT");
                                }
                            }
                            sb.AppendLine("END REFORCEM");
                        }
                    }
                }
                // Closing markers in reverse nesting order, as in the 600 writer.
                sb.AppendLine("END SLABDATE");
                sb.AppendLine("END HEADER__");

                FileStream stream = null;

                if (!ReferenceEquals(fileInfo, null))
                {
                    if (!fileInfo.Exists)
                    {
                        stream = fileInfo.Create();
                        if (!ReferenceEquals(stream, null))
                        {
                            stream.Close();
                        }
                    }
                }

                // Overwrites any existing file, the same way the 600 writer does.
                using (StreamWriter writer = new StreamWriter(fileInfo.FullName))
                {
                    writer.WriteLine(sb.ToString());
                }
                // A cut field still produces a written file, and the caller learns of it only
                // through this outcome.
                if (FailedDueToExcessiveDigits)
                {
                    return saveOutcome.TooManyDigits;
                }
                else
                {
                    return saveOutcome.Succeeded;
                }

            }
            catch (UnauthorizedAccessException e)
            {
                MessageBox.Show(string.Format(_noAccessError, fileInfo.FullName, e.Message));
                return saveOutcome.InvalidDirectory;
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format(_unableToSaveError, e.ToString(), fileInfo.FullName));
                return saveOutcome.InvalidDirectory;
            }
        }

        /// <summary>
        /// True when any bar has a Z below zero; an empty RODSTOCK list gives false. The list
        /// itself must not be null.
        /// </summary>
        private static bool HasNegativeZ(ItRodstocks rodstocks)
        {
            return rodstocks.RODSTOCK.Any(r => r.COORDS.Z < 0);
        }

        /// <summary>
        /// Left-aligns text in a field of requiredLength characters plus one separating space.
        /// Longer text is cut without raising any flag. Null produces Util.Repeat(" ",
        /// requiredLength + 1). With terminal set, the final character, the separator, is removed.
        /// </summary>
        public string getFormattedInfo(string info, int requiredLength, bool terminal = false)
        {
            string output;
            if (info == null)
            {
                output = Util.Repeat(" ", requiredLength + 1).ToString();
            }
            else if (info.Length > requiredLength)
            {
                // Text longer than the field is cut to its first requiredLength characters, so
                // "ABCDEFG" in a width of 5 keeps "ABCDE".
                output = info.Substring(0, requiredLength) + " ";
            }
            else if (info.Length == requiredLength)
            {
                output = info + " ";
            }
            else
            {
                // Shorter text is padded on the right; "AB" in a width of 5 gets Util.Repeat(" ",
                // 4), filling three spare places plus the separator.
                output = info + Util.Repeat(" ", requiredLength - info.Length + 1);
            }
            if (terminal)
            {
                return output.Substring(0, output.Length - 1);
            } 
            else
            {
                return output;
            }
        }

        /// <summary>
        /// Right-aligns a value's text with leading zeros in a field of requiredLength plus one
        /// separating space. For null or empty input, the separator position is filled with a zero
        /// as well: a width of 3 gives Util.Repeat("0", 4), and terminal then drops one character.
        /// </summary>
        public string getValueInfo(string info, int requiredLength, bool terminal = false)
        {
            string output;
            if (info == null || info.Length == 0)
            {
                output = Util.Repeat("0", (requiredLength + 1)).ToString();
            }
            else
            {
                // A leading minus is removed, so a negative value is written as its magnitude. The
                // 52c writer rejects negatives with Negative52 before calling this, but the 600
                // writer rejects only a negative bar Z, so a negative length there comes out positive.
                if (info.Substring(0, 1).Equals("-"))
                {
                    info = info.Substring(1);
                }
                // Over-long text keeps its leftmost characters: "123456" in a width of 5 becomes
                // 12345 plus a space, and the flag is set.
                if (info.Length > requiredLength)
                {
                    FailedDueToExcessiveDigits = true;
                    output = info.Substring(0, requiredLength) + " ";
                }
                else if (info.Length == requiredLength)
                {
                    output = info + " ";
                }
                else
                {
                    // "42" in a width of 5 gets Util.Repeat("0", 3) in front, giving 00042 plus a
                    // space. A decimal point in the text counts toward the width.
                    output = Util.Repeat("0", requiredLength - info.Length) + info + " ";
                }
            }
            // Dropping the last character removes the separator space, so the field ends its line
            // cleanly.
            if (terminal)
            {
                return output.Substring(0, output.Length - 1);
            } 
            else
            {
                return output;
            }
        }

        /// <summary>
        /// Writes a fixed-point number with requiredLength whole digits and requiredDecimalLength
        /// decimals. Zeros are added on the left of the whole part and on the right of the
        /// decimals. Both parts are cut without rounding and without setting
        /// FailedDueToExcessiveDigits.
        /// </summary>
        public string getFormattedValueInfo(double value, int requiredLength, int requiredDecimalLength, bool terminal = false)
        {
            // G15 with the invariant culture always uses a point as the decimal separator, so the
            // IndexOf below finds it whatever the user's locale.
            string valueString = value.ToString("G15", CultureInfo.InvariantCulture);
            string output;
            int decimalLocation = valueString.IndexOf(".");
            if (decimalLocation != -1)
            {
                string wholeNumbers = valueString.Substring(0, decimalLocation);
                // Counts the digits after the point: for "3.14159", the point is at index 1 and
                // the length is 7, giving 5 decimals.
                int decimalLength = valueString.Length - 1 - decimalLocation;
                string decimalNumbers = valueString.Substring(decimalLocation + 1, decimalLength);
                if (wholeNumbers.Length <= requiredLength)
                {
                    // For whole digits 3 and a width of 2, one zero is added in front, giving 03.
                    // A leading minus counts as one of the whole digits.
                    wholeNumbers = Util.Repeat("0", requiredLength - wholeNumbers.Length) + wholeNumbers;
                }
                else
                {
                    // A whole part that is too long keeps its leftmost digits, so 123.5 with a
                    // width of 2 writes 12.
                    wholeNumbers = wholeNumbers.Substring(0, requiredLength);
                }
                if (decimalLength < requiredDecimalLength)
                {
                    decimalNumbers = decimalNumbers + Util.Repeat("0", requiredDecimalLength - decimalLength);
                }
                else
                {
                    // Extra decimals are cut, not rounded: 3.14159 with 3 decimals becomes 03.141
                    // for a whole width of 2.
                    decimalNumbers = decimalNumbers.Substring(0, requiredDecimalLength);
                }
                output = wholeNumbers + "." + decimalNumbers + " ";
            }
            else
            {
                // No point in the text means a whole number. For example, 12 with widths 5 and 1
                // becomes 00012.0 plus a space; a longer integer part is left as it is.
                if (valueString.Length < requiredLength)
                {
                    valueString = Util.Repeat("0", requiredLength - valueString.Length) + valueString;
                }
                output = valueString + "." + Util.Repeat("0", requiredDecimalLength) + " ";
            }
            if (terminal)
            {
                return output.Substring(0, output.Length - 1);
            } 
            else
            {
                return output;
            }
        }

        /// <summary>
        /// Writes an integer with an explicit sign, always + for zero and positive values, then
        /// zero-padded digits and a separating space. The sign does not count toward
        /// requiredLength: -42 with a width of 5 gives -00042 plus a space.
        /// </summary>
        public string getSignedValueInfo(int value, int requiredLength, bool terminal = false)
        {
            string valueString = value.ToString("G15");
            string output;
            string signString = "+";
            if (value < 0)
            {
                signString = "-";
                // The minus is taken off the digits so they can be padded, then put back in front
                // through signString.
                valueString = valueString.Substring(1);
            }
            // Too many digits keeps the leftmost ones and sets the flag: 1234567 with a width of 5
            // gives +12345 plus a space.
            if (valueString.Length > requiredLength)
            {
                FailedDueToExcessiveDigits = true;
                output = signString + valueString.Substring(0, requiredLength) + " ";
            }
            else if (valueString.Length == requiredLength)
            {
                output = signString + valueString + " ";
            }
            else
            {
                output = signString + Util.Repeat("0", requiredLength- valueString.Length) + valueString + " ";
            }
            // With terminal set, the trailing separator is removed, leaving the sign and digits at
            // the end of the line.
            if (terminal)
            {
                return output.Substring(0, output.Length - 1);
            } 
            else
            {
                return output;
            }
        }
    }
}
