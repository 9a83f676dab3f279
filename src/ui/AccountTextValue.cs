/*
 * Wraps the account name text shown by AccountPanel's name label.
 */
namespace lanvarex.ui
{
    public class AccountTextValue
    {
        public string Text;
    }
}
