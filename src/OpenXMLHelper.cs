/*
 * Adds paragraph styles to a Word document's style definitions with the Open XML SDK and assigns
 * them to paragraphs. AddStyleToDocument creates the styles part if it is missing. Otherwise it
 * looks for the style by id and then by name before building a new one with AddNewStyle. The
 * lookups match only styles whose type is paragraph. AddNewStyleFromTemplate copies a paragraph
 * style from another document by deep clone.
 */
using System;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace RUNEDITS_NET
{
    public static class OpenXMLHelper
    {
        // Ensure a style exists in the document
        public static void AddStyleToDocument(WordprocessingDocument doc, string styleid, string stylename, bool isBold, bool isItalic, string font, string fontsize, string colorval, string indentval, string nextParagraphStyle)
        {
            // MainDocumentPart must already exist; only the styles part is created on demand.
            StyleDefinitionsPart stylePart = doc.MainDocumentPart.StyleDefinitionsPart;

            if (stylePart == null)
            {
                // A freshly created part holds an empty Styles root, so no lookup is needed before
                // adding.
                stylePart = AddStylesPartToPackage(doc);
                AddNewStyle(stylePart, styleid, stylename, isBold, isItalic, font, fontsize, colorval, indentval, nextParagraphStyle);
                return;
            }

            if (!IsStyleIdInDocument(doc, styleid))
            {
                // A paragraph style that already uses this name is reused rather than adding a
                // second style with the same name.
                string styleIdFromStyleName = GetStyleIdFromStyleName(doc, stylename);
                if (styleIdFromStyleName == null)
                    AddNewStyle(stylePart, styleid, stylename, isBold, isItalic, font, fontsize, colorval, indentval, nextParagraphStyle);
                else
                    styleid = styleIdFromStyleName;
            }
        }

        // Set the style (by styleid) of the paragraph
        public static void ApplyStyleToParagraph(WordprocessingDocument doc, string styleid, string stylename, Paragraph p)
        {
            // Paragraph properties must be the first child of a paragraph, which is why they are
            // prepended rather than appended.
            if (p.Elements<ParagraphProperties>().Count() == 0)
                p.PrependChild<ParagraphProperties>(new ParagraphProperties());

            ParagraphProperties pPr = p.Elements<ParagraphProperties>().First();
            // This replaces any style id the paragraph already had.
            pPr.ParagraphStyleId = new ParagraphStyleId() { Val = styleid };
        }

        // Return true if the style id is in the document, false otherwise.
        public static bool IsStyleIdInDocument(WordprocessingDocument doc, string styleid)
        {
            // The styles part must exist; the method does not create it.
            Styles s = doc.MainDocumentPart.StyleDefinitionsPart.Styles;

            if (s.Elements<Style>().Count() == 0)
                return false;

            Style style = s.Elements<Style>().Where(st => (string)st.StyleId == styleid && (StyleValues)st.Type == StyleValues.Paragraph).FirstOrDefault();
            if (style == null)
                return false;
            return true;
        }

        // Return styleid that matches the styleName, or null when there's no match.
        public static string GetStyleIdFromStyleName(WordprocessingDocument doc, string styleName)
        {
            StyleDefinitionsPart stylePart = doc.MainDocumentPart.StyleDefinitionsPart;
            // Every StyleName element is assumed to sit directly inside a Style. The name match is
            // exact and case-sensitive.
            string styleId = stylePart.Styles.Descendants<StyleName>()
                .Where(s => s.Val.Value.Equals(styleName) && (StyleValues)((Style)s.Parent).Type == StyleValues.Paragraph)
                .Select(n => ((Style)n.Parent).StyleId).FirstOrDefault();
            return styleId;
        }

        // Create a new style with the specified styleid and stylename and add it to the specified style definitions part.
        public static void AddNewStyle(StyleDefinitionsPart styleDefinitionsPart, string styleid, string stylename, bool isBold, bool isItalic, string font, string fontsize, string colorval, string indentation, string nextParagraphStyle)
        {
            Styles s = styleDefinitionsPart.Styles;

            // Create a new paragraph style and specify some of the properties.
            Style style = new Style()
            {
                Type = StyleValues.Paragraph,
                StyleId = styleid,
                CustomStyle = true
            };
            StyleName styleName1 = new StyleName() { Val = stylename };
            // "Normal" is a style id, so the new style inherits from the document's Normal
            // paragraph style.
            BasedOn basedOn1 = new BasedOn() { Val = "Normal" };
            NextParagraphStyle nextParagraphStyle1 = new NextParagraphStyle() { Val = nextParagraphStyle };

            style.Append(styleName1);
            style.Append(basedOn1);
            style.Append(nextParagraphStyle1);

            // Create the StyleRunProperties object and specify some of the run properties.
            StyleRunProperties styleRunProperties1 = new StyleRunProperties();
            if (isBold)
            {
                Bold bold1 = new Bold();
                styleRunProperties1.Append(bold1);
            }
            if (isItalic)
            {
                Italic italic1 = new Italic();
                styleRunProperties1.Append(italic1);
            }

            // Font size is in half-points, so "24" gives 12 pt. RunFonts sets only the ASCII font
            // slot.
            Color color1 = new Color() { Val = colorval };
            RunFonts runFonts1 = new RunFonts() { Ascii = font };
            FontSize fontSize1 = new FontSize() { Val = fontsize };

            if (!String.IsNullOrEmpty(colorval))
                styleRunProperties1.Append(color1);
            styleRunProperties1.Append(runFonts1);
            styleRunProperties1.Append(fontSize1);

            ParagraphProperties styleParagraphProperties = new ParagraphProperties();
            if (!String.IsNullOrEmpty(indentation))
            {
                // adds indent
                Indentation indent1 = new Indentation();
                // The left indent is in twentieths of a point, so "720" gives half an inch.
                indent1.Left = indentation;
                styleParagraphProperties.Append(indent1);
            }
            // adds space between lines
            SpacingBetweenLines spacingtext = new SpacingBetweenLines
            {
                Before = "100",
                After = "100",
                Line = "200",
                LineRule = LineSpacingRuleValues.Auto
            };
            styleParagraphProperties.Append(spacingtext);

            // Add the new style to the style definitions part.
            style.Append(styleRunProperties1);
            style.Append(styleParagraphProperties);
            // The style is appended without a duplicate check; callers do that lookup first.
            s.Append(style);

        }

        public static void AddNewStyleFromTemplate(StyleDefinitionsPart styleDefinitionsPart, string styleid, WordprocessingDocument templateDoc)
        {
            StyleDefinitionsPart templateStyleDefinitionsPart = templateDoc.MainDocumentPart.StyleDefinitionsPart;

            // If the template has no paragraph style with this id, nothing is copied.
            if (IsStyleIdInDocument(templateDoc, styleid))
            {
                Style newStyle = GetStyleFromDocument(templateDoc, styleid);
                //add style to doc
                try
                {
                    // A deep clone is needed because an element still attached to the template's
                    // tree cannot be appended to another tree. Any failure is swallowed, so the
                    // style is then silently missing.
                    styleDefinitionsPart.Styles.Append((Style)newStyle.CloneNode(true));
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        public static Style GetStyleFromDocument(WordprocessingDocument doc, string styleid)
        {
            Styles s = doc.MainDocumentPart.StyleDefinitionsPart.Styles;

            // Returns null both when the part has no styles and when no paragraph style matches
            // the id.
            if (s.Elements<Style>().Count() == 0)
                return null;

            var style = s.Elements<Style>().Where(st => (string)st.StyleId == styleid && (StyleValues)st.Type == StyleValues.Paragraph).FirstOrDefault();

            return style;
        }

        // There's no StyleDefinitionsPart part, so let's create one.
        public static StyleDefinitionsPart AddStylesPartToPackage(WordprocessingDocument doc)
        {
            StyleDefinitionsPart part = doc.MainDocumentPart.AddNewPart<StyleDefinitionsPart>();
            Styles root = new Styles();
            // Saving the root writes it into the new part, so later reads of part.Styles find an
            // existing Styles element.
            root.Save(part);
            return part;
        }


    }
}
