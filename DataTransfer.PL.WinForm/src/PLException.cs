using System;
namespace DataTransfer.PL.WinForm
{
    /// <summary>
    /// MyMessage carries the text used by the program's own messages; the base Message is left as
    /// the default.
    /// </summary>
    public class PLException : Exception
    {
        #region "Membri"
        private string myMessage;
        public string MyMessage
        {
            get
            {
                return myMessage;
            }
            set
            {
                myMessage = value;
            }
        }
        public PLException()
        { }
        public PLException(string myMessage)
        {
            this.myMessage = myMessage;
        }
        #endregion
    }
}
