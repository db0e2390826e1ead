using System;
using System.Windows.Forms;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Manager.App.Controls
{
    /// <summary>
    /// Lets a drop-down list show an enum by its descriptions and give back the value chosen.
    /// </summary>
    public static class ComboBoxExtensions
    {
        public static void PopulateWithEnumStrings<TEnum>(this ComboBox cbo) where TEnum : struct, Enum
        {
            cbo.Items.Clear();

            foreach (Enum value in Enum.GetValues(typeof(TEnum)))
            {
                cbo.Items.Add(value.Description());
            }
        }

        /// <summary>
        /// The value whose description is selected, or the fallback when nothing matches.
        /// </summary>
        public static TEnum GetSelectedValue<TEnum>(this ComboBox cbo, TEnum fallback) where TEnum : struct, Enum
        {
            foreach (Enum value in Enum.GetValues(typeof(TEnum)))
            {
                if (value.Description() == cbo.SelectedItem as string) return (TEnum)(object)value;
            }

            return fallback;
        }
    }
}
