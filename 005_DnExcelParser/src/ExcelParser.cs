/*
 * Reads one sheet of an Excel workbook and turns each row into a token of a string table resource
 * named after the sheet. When transforming, it writes each token's replacement text back into the
 * target's translation column and saves the workbook as the target file. ParseFile reads the
 * standard source options on every call, but reads the target options only for transforming.
 * CellText and CellNumber turn an empty column setting into an empty string or zero, so any column
 * may be left unmapped.
 */
using System;
using System.Windows.Forms;
using AddInComponent;
using ClosedXML.Excel;
using Pass.AddIn.Core;
using Pass.AddIn.Framework;

namespace DnExcelParser
{
    /// <summary>
    /// Lists one string per row of the sheet named in the source options, and writes the
    /// translations into the target's translation column when a target is generated.
    /// </summary>
    public class ExcelParser : Parser
    {
        /// <summary>
        /// The value of EditCustomFileOptions' select for target files.
        /// </summary>
        private const int SelectTargets = 1;

        public ExcelParser()
        {
            // The static holder is set from ApplicationTools when the ComponentCreated event
            // fires, not when the constructor runs.
            ComponentCreated += delegate { StaticApplicationTools.ApplicationTools = ApplicationTools; };
        }

        public override long ParseFile(string filename, enmParsingTypes action, CPAICustomFile customFile)
        {
            SourceOptionsList sourceOptionsList = new SourceOptionsList();
            sourceOptionsList.FromFileOptions(new CPAIFileOptions[] { customFile.GetFileOptions(PropSelectionType.EnStandard) });
            // Only the first entry is used, because the list is built from the single standard
            // options set of this file.
            SourceOptions options = sourceOptionsList[0];

            TargetOptions targetOptions = null;
            if (action == enmParsingTypes.EnTransforming)
            {
                TargetOptionsList targetOptionsList = new TargetOptionsList();
                targetOptionsList.FromFileOptions(new CPAIFileOptions[] { customFile.GetFileOptions(PropSelectionType.EnListInfo) });
                // In any other action targetOptions stays null; it is read only under the same
                // EnTransforming checks further down.
                targetOptions = targetOptionsList[0];
            }

            using (XLWorkbook workbook = new XLWorkbook(filename))
            {
                IXLWorksheet sheet;
                if (!workbook.TryGetWorksheet(options.SheetName, out sheet))
                {
                    customFile.Log(ATLogType.Error, string.Format("Sheet '{0}' not found in '{1}'.", options.SheetName, filename));
                    // A missing sheet is logged and returns 1; every other path through this
                    // method returns 0.
                    return 1;
                }

                CPAIResource resource = customFile.HandleResource("StringTable", options.SheetName, 0, 0);
                if (resource == null)
                {
                    // Without a resource no rows are read and nothing is saved, yet the call still
                    // returns 0.
                    return 0;
                }

                IXLRow lastRow = sheet.LastRowUsed();
                // On a sheet with no used rows LastRowUsed gives null, so last becomes 0 and the
                // loop below never runs.
                int last = (lastRow == null) ? 0 : lastRow.RowNumber();
                // Rows are numbered from 1, so a StartAtRow of 0 or below starts at row 1.
                for (int row = Math.Max(options.StartAtRow, 1); row <= last; row++)
                {
                    string id = CellText(sheet, row, options.IdCol);
                    string text = CellText(sheet, row, options.SrcCol);
                    // Only rows where both id and text are empty are skipped; a row with just one
                    // of them still yields a token.
                    if (id.Length == 0 && text.Length == 0)
                    {
                        continue;
                    }

                    CPAIToken token = resource.GetToken(0, false);
                    token.SetProperty(enmTokenProperties.EnToken, id);
                    token.SetProperty(enmTokenProperties.EnReplacementText, Tools.MapLineBreaks(text));
                    token.SetProperty(enmTokenProperties.EnComment, CellText(sheet, row, options.CommentCol));
                    token.SetProperty(enmTokenProperties.EnMaxLen, CellNumber(sheet, row, options.MaxLenCol));
                    token.SetProperty(enmTokenProperties.EnMaxWidth, CellNumber(sheet, row, options.MaxWidthCol));
                    token.SetProperty(enmTokenProperties.EnMaxHeight, CellNumber(sheet, row, options.MaxHeightCol));
                    resource.HandleToken();

                    if (action == enmParsingTypes.EnTransforming)
                    {
                        // The text is read back after HandleToken, so the cell receives whatever
                        // the token holds once the host has handled it.
                        string translation = (string)token.GetProperty(enmTokenProperties.EnReplacementText);
                        sheet.Cell(row, Tools.ConvertExcelColumnToInt(targetOptions.TransCol)).Value = Tools.UnmapLineBreaks(translation, 0);
                    }
                }

                if (action == enmParsingTypes.EnTransforming)
                {
                    // The changed workbook is written to the target file path, not to the file
                    // that was opened.
                    workbook.SaveAs((string)customFile.GetProperty(enmCFProperties.EnTargetFile, PropSelectionType.EnStandard));
                }
            }
            return 0;
        }

        /// <summary>
        /// Edits the translation column of the selected targets; source files have no options
        /// here.
        /// </summary>
        public override int EditCustomFileOptions(CPAIFileOptions[] fileOptions, int select)
        {
            if (select != SelectTargets)
            {
                return 1;
            }

            TargetOptionsList targetOptionsList = new TargetOptionsList();
            targetOptionsList.FromFileOptions(fileOptions);
            using (TargetListOptionsDialog dialog = new TargetListOptionsDialog(targetOptionsList))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    // On cancel, fileOptions stay unchanged, because ToFileOptions runs only after
                    // OK.
                    return 1;
                }
            }
            targetOptionsList.ToFileOptions(fileOptions);
            return 0;
        }

        private static string CellText(IXLWorksheet sheet, int row, string column)
        {
            if (string.IsNullOrEmpty(column))
            {
                return string.Empty;
            }
            // The column setting is a letter name converted to an index, and the cell gives its
            // text as formatted for display.
            return sheet.Cell(row, Tools.ConvertExcelColumnToInt(column)).GetFormattedString();
        }

        private static int CellNumber(IXLWorksheet sheet, int row, string column)
        {
            if (string.IsNullOrEmpty(column))
            {
                return 0;
            }
            // column + row joins the two into a cell reference, for example "C" and 12 give "C12".
            return Tools.ConvertToInt(CellText(sheet, row, column), column + row);
        }
    }
}
