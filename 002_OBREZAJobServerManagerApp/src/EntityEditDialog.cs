using System;

namespace OBREZA.JobServer.Manager.App
{
	/// <summary>
	/// A dialog that adds or edits one named entity of the server, such as a global parameter
	/// or a connection.
	/// </summary>
	public abstract class EntityEditDialog : Forms.DialogBase
	{
		protected EntityEditDialog(Api.JobServer js, bool adding)
			: base(js)
		{
			Adding = adding;
		}

		protected bool Adding { get; }

		/// <summary>
		/// Refuses a blank name or one that is taken, then saves; false keeps the dialog open. A
		/// fatal error closes it, and its caller then closes its window.
		/// </summary>
		protected bool Save(string name, bool taken, Action save)
		{
			var error = name.Length == 0 ? "Please enter a name."
				: taken ? $"A {FormEntityCaption.ToLower()} named \"{name}\" already exists."
				: null;
			if (error != null)
			{
				Utils.ShowError(error, Text);
				return false;
			}

			try
			{
				save();
				return true;
			}
			catch (ArgumentException ex)
			{
				// The server refuses the name too, also one taken by an entry that the given list lacks.
				Utils.ShowError(ex.Message, Text);
				return false;
			}
			catch (Exception ex)
			{
				if (!ex.Handle(this, Adding ? ExAction.Add : ExAction.Edit, FormEntityCaption, name))
					throw;
				if (EncounteredFatalError)
					Close();
				return false;
			}
		}
	}
}
