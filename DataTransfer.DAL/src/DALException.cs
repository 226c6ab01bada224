/*
 * Exception that keeps its error text in MyMessage rather than the base Message, which the string
 * constructor leaves at its default.
 */
using System;
namespace DataTransfer.DAL
{
    public class DALException : Exception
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
        public DALException()
        { }
        public DALException(string myMessage)
        {
            this.myMessage = myMessage;
        }
        #endregion
    }
}
