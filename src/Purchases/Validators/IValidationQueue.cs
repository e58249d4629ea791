/*
 * Declares a queue of command contents whose entries are addressed by file name.
 */
namespace Purchases.Validators
{
	public interface IValidationQueue
	{
		void init ();

		void removeElement (string fileName);

		void addElement (string content);

		string getCommandContent (string fileName);

		string getFirstCommand ();

		string getLastCommand ();
	}
}
