using System.Windows.Forms;

using DrameLio.Contracts;

namespace DrameLio.Forms
{
    /// <summary>
    /// Shows a language pair: its languages and how many translation memories it looks up. The
    /// pair is switched on and off by its check box in the tree.
    /// </summary>
    public class LangPairSubForm : BaseSubForm
    {
        private Label labelSource   = new Label();
        private Label labelTarget   = new Label();
        private Label labelTMCount  = new Label();

        public LangPairSubForm()
        {
            AddRow("Source language:", labelSource).AutoSize = true;
            AddRow("Target language:", labelTarget).AutoSize = true;
            AddRow("Translation memories:", labelTMCount).AutoSize = true;
        }

        public override bool SetData(object obj)
        {
            ISetupLanguagePair languagePair = obj as ISetupLanguagePair;
            if (languagePair == null)
                return false;

            labelSource.Text    = languagePair.SourceLanguage.DisplayName;
            labelTarget.Text    = languagePair.TargetLanguage.DisplayName;
            labelTMCount.Text   = languagePair.GetTranslationMemoryCount().ToString();
            return true;
        }
    }
}
