/*
 * Pairs display text with an arbitrary value; list controls show the text returned by ToString.
 */
namespace OBREZA.JobServer.Manager.App
{
    public class ComboBoxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
