using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ZennoVex.Utility
{
    /// <summary>
    /// Provides facilities for capturing the log output for task within an MSBuild logfile.
    /// </summary>
    public partial class MSBuildTaskLog
    {
        #region Private class: TaskLogEntry

        private partial class TaskLogEntry
        {
            /// <summary>
            /// Initializes a new <see cref="TaskLogEntry" /> instance.
            /// </summary>
            /// <param name="outputCollection">The <see cref="OutputCollection" /> associated with a log entry.</param>
            /// <param name="message">The message to be output.</param>
            /// <param name="messageArgs">Message arguments.</param>
            /// <remarks>
            /// <para>This constructor overload can be used to to build a log entry for an MSBuild message.</para>
            /// </remarks>
            internal TaskLogEntry(OutputCollection outputCollection, string message, params object[] messageArgs)
                : this(outputCollection: outputCollection, ex: null, subcategory: string.Empty, errorCode: string.Empty, helpKeyword: string.Empty, sourceLocation: null, message: message, messageArgs: messageArgs)
            {
            }

            /// <summary>
            /// Initializes a new <see cref="TaskLogEntry" /> instance.
            /// </summary>
            /// <param name="outputCollection">The <see cref="OutputCollection" /> associated with a log entry.</param>
            /// <param name="ex">An exception associated with a log entry.  This parameter is <c>null</c> if not applicable to the log entry.</param>
            /// <param name="subcategory">The subcategory associated with the log entry.</param>
            /// <param name="errorCode">An error code associated with a log entry.</param>
            /// <param name="helpKeyword">A help keyword URL associated with an error code.</param>
            /// <param name="sourceLocation">The source location associated with the log entry.</param>
            /// <param name="message">The message to be output.</param>
            /// <param name="messageArgs">Message arguments.</param>
            /// <remarks>
            /// <para>This constructor overload can be used to build a log entry for a warning, an error, or an exception.</para>
            /// </remarks>
            internal TaskLogEntry(MSBuildTaskLog.OutputCollection outputCollection, Exception ex, string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
            {
                // The timestamp is taken from local time when the entry is queued, not when it is
                // written out.
                this.Timestamp = DateTime.Now;
                this.OutputCollection = outputCollection;
                this.Exception = ex;
                // The message is formatted once, here, using the current culture. With no arguments
                // the message is kept as written. When arguments are given, a null message, or a
                // placeholder with no matching argument, throws at logging time rather than at flush time.
                this.Message = (messageArgs == null || messageArgs.Length == 0) ? message : string.Format(CultureInfo.CurrentCulture, message, messageArgs);
                this.Subcategory = subcategory;
                this.ErrorCode = errorCode;
                this.HelpKeyword = helpKeyword;
                this.SourceLocation = sourceLocation;
            }
            
            /// <summary>
            /// Gets the timestamp of the TaskLogEntry.
            /// </summary>
            internal DateTime Timestamp { get; private set; }
            /// <summary>
            /// Gets a reference to the <see cref="OutputCollection" /> associated with the log entry.
            /// </summary>
            internal MSBuildTaskLog.OutputCollection OutputCollection { get; private set; }
            /// <summary>
            /// Gets a *la MSBuild, the message associated with a log entry.
            /// </summary>
            internal string Message { get; private set; }
            /// <summary>
            /// Gets a *la MSBuild, the subcategory associated with a log entry.
            /// </summary>
            internal string Subcategory { get; private set; }
            /// <summary>
            /// Gets a *la MSBuild, the error code associated with a log entry.
            /// </summary>
            internal string ErrorCode { get; private set; }
            /// <summary>
            /// Gets a *la MSBuild, the help keyword associated with a log entry.
            /// </summary>
            internal string HelpKeyword { get; private set; }
            /// <summary>
            /// Gets an <see cref="Exception" /> associated with the TaskLogEntry.
            /// </summary>
            internal Exception Exception { get; private set; }
            /// <summary>
            /// Gets a *la MSBuild, the source location associated with a log entry.
            /// </summary>
            internal SourceLocation SourceLocation { get; private set; }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The default instance of the <see cref="MSBuildTaskLog" /> class.
        /// </summary>
        /// <remarks>Custom tasks may use this object rather than instantiating a new <see cref="MSBuildTaskLog" />.</remarks>
        public static MSBuildTaskLog Default
        {
            // This is a single instance shared by everyone in the process. Entries queued through
            // it by different callers are flushed together, and the instance has no locking of its
            // own.
            get { return _default; }
        }
        
        /// <summary>
        /// Initializes a new <see cref="MSBuildTaskLog" /> instance.
        /// </summary>
        public MSBuildTaskLog()
        {
            // Entries are kept in the order they were logged, and FlushTo writes them in that same
            // order.
            _entries = new List<TaskLogEntry>();
        }

        /// <summary>
        /// Gets/sets whether the log output should be indented.  The default value is <see cref="Formatting.Indented" /> (true).
        /// </summary>
        public Formatting OutputFormatting
        {
            get { return _outputFormatting; }
            set { _outputFormatting = value; }
        }

        #region LogMessage

        /// <summary>
        /// Queues a message for output to the MSBuild log.
        /// </summary>
        /// <param name="message">The message to be output.  This parameter may include placeholders to be substituted with <paramref name="messageArgs" />.</param>
        /// <param name="messageArgs">The message arguments to be inserted into the message.  This parameter may be <c>null</c>.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logmessagefromtext.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogMessageFromText</seealso>
        public void LogMessage(string message, params object[] messageArgs)
        {
            // Entries only accumulate here. Nothing is written until FlushTo or FlushToConsole is
            // called.
            _entries.Add(new TaskLogEntry(OutputCollection.Messages, message, messageArgs));
        }
        
        /// <summary>
        /// Queues a message for output to the MSBuild log.
        /// </summary>
        /// <param name="subcategory">The subcategory of the message.  This value may be null.</param>
        /// <param name="errorCode">The error code to be output for the message.  This value may be null.</param>
        /// <param name="helpKeyword">The help keyword to be output for the message.  This value may be null.</param>
        /// <param name="message">The message to be output.  This parameter may include placeholders to be substituted with <paramref name="messageArgs" />.</param>
        /// <param name="messageArgs">The message arguments to be inserted into the message.  This parameter may be <c>null</c>.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logmessagefromresources.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogMessageFromResources</seealso>
        public void LogMessage(string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            _entries.Add(new TaskLogEntry(OutputCollection.Messages, null, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }

        #endregion

        #region LogWarning

        /// <summary>
        /// Queues a message for output to the MSBuild log as a warning.
        /// </summary>
        /// <param name="message">The message to be output.  This parameter may include placeholders to be substituted with <paramref name="messageArgs" />.</param>
        /// <param name="messageArgs">The message arguments to be inserted into the message.  This parameter may be <c>null</c>.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logmessagefromtext.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogMessageFromText</seealso>
        public void LogWarning(string message, params object[] messageArgs)
        {
            _entries.Add(new TaskLogEntry(OutputCollection.Warnings, message, messageArgs));
        }
        
        /// <summary>
        /// Queues a message for output to the MSBuild log as a warning.
        /// </summary>
        /// <param name="subcategory">The subcategory of the message.  This value may be null.</param>
        /// <param name="errorCode">The error code to be output for the message.  This value may be null.</param>
        /// <param name="helpKeyword">The help keyword to be output for the message.  This value may be null.</param>
        /// <param name="message">The message to be output.  This parameter may include placeholders to be substituted with <paramref name="messageArgs" />.</param>
        /// <param name="messageArgs">The message arguments to be inserted into the message.  This parameter may be <c>null</c>.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logmessagefromresources.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogMessageFromResources</seealso>
        public void LogWarning(string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            _entries.Add(new TaskLogEntry(OutputCollection.Warnings, null, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }

        /// <summary>
        /// Logs an exception as a warning.
        /// </summary>
        /// <param name="exception">The exception to be logged.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logwarningfromexception.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogWarningFromException</seealso>
        public void LogWarningFromException(Exception exception)
        {
            // This uses a constructor that is not defined in this part of the class. On output,
            // an entry that carries an exception holds an exception element.
            _entries.Add(new TaskLogEntry(OutputCollection.Warnings, exception));
        }
        
        /// <summary>
        /// Logs an exception as a warning.
        /// </summary>
        /// <param name="exception">The exception to be logged.</param>
        /// <param name="subcategory">The subcategory of the message.  This value may be null.</param>
        /// <param name="errorCode">The error code to be output for the message.  This value may be null.</param>
        /// <param name="helpKeyword">The help keyword to be output for the message.  This value may be null.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logwarningfromexception.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogWarningFromException</seealso>
        public void LogWarningFromException(Exception exception, string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            // FlushTo writes the message and source location stored here, then the exception
            // details. The subcategory and error code are not written out.
            _entries.Add(new TaskLogEntry(OutputCollection.Warnings, exception, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }
        
        #endregion

        #region LogError

        /// <summary>
        /// Queues a message for output to the MSBuild log as an error.
        /// </summary>
        /// <param name="message">The message to be output.  This parameter may include placeholders to be substituted with <paramref name="messageArgs" />.</param>
        /// <param name="messageArgs">The message arguments to be inserted into the message.  This parameter may be <c>null</c>.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logmessagefromtext.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogMessageFromText</seealso>
        public void LogError(string message, params object[] messageArgs)
        {
            _entries.Add(new TaskLogEntry(OutputCollection.Errors, message, messageArgs));
        }
        
        /// <summary>
        /// Queues a message for output to the MSBuild log as an error.
        /// </summary>
        /// <param name="subcategory">The subcategory of the message.  This value may be null.</param>
        /// <param name="errorCode">The error code to be output for the message.  This value may be null.</param>
        /// <param name="helpKeyword">The help keyword to be output for the message.  This value may be null.</param>
        /// <param name="message">The message to be output.  This parameter may include placeholders to be substituted with <paramref name="messageArgs" />.</param>
        /// <param name="messageArgs">The message arguments to be inserted into the message.  This parameter may be <c>null</c>.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logmessagefromresources.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogMessageFromResources</seealso>
        public void LogError(string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            _entries.Add(new TaskLogEntry(OutputCollection.Errors, null, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }
        
        /// <summary>
        /// Logs an exception as an error.
        /// </summary>
        /// <param name="exception">The exception to be logged.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logerrorfromexception.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogErrorFromException</seealso>
        public void LogErrorFromException(Exception exception)
        {
            // The entry is stored under Errors, and its XML category comes out as "Errors".
            _entries.Add(new TaskLogEntry(OutputCollection.Errors, exception));
        }
        
        /// <summary>
        /// Logs an exception as an error.
        /// </summary>
        /// <param name="exception">The exception to be logged.</param>
        /// <param name="subcategory">The subcategory of the message.  This value may be null.</param>
        /// <param name="errorCode">The error code to be output for the message.  This value may be null.</param>
        /// <param name="helpKeyword">The help keyword to be output for the message.  This value may be null.</param>
        /// <seealso href="http://msdn.microsoft.com/en-us/library/microsoft.build.utilities.taskloggingextensions.logerrorfromexception.aspx">Microsoft.Build.Utilities.TaskLoggingHelper.LogErrorFromException</seealso>
        public void LogErrorFromException(Exception exception, string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            _entries.Add(new TaskLogEntry(OutputCollection.Errors, exception, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }
        
        #endregion

        #region FlushTo

        /// <summary>
        /// Writes the log output to the system console.
        /// </summary>
        public void FlushToConsole()
        {
            // The writer is neither flushed nor closed here, so output may remain buffered in the
            // XmlTextWriter after this call returns.
            this.FlushTo(new XmlTextWriter(Console.Out));
        }

        /// <summary>
        /// Writes the log output to the supplied system <see cref="XmlTextWriter" />.
        /// </summary>
        /// <param name="xmlWriter">An <see cref="XmlTextWriter" /> instance to receive the log's ouput.</param>
        public void FlushTo(XmlTextWriter xmlWriter)
        {
            if (xmlWriter == null) { throw new ArgumentNullException("xmlWriter"); }

            // The writer's own formatting is saved and restored afterwards, so a caller-supplied
            // writer keeps its setting once the flush is over.
            Formatting originalOutputFormatting = xmlWriter.Formatting;
            xmlWriter.Formatting = OutputFormatting;
            xmlWriter.WriteStartElement("messages");

            try
            {
                foreach (TaskLogEntry entry in _entries)
                {
                    xmlWriter.WriteStartElement("entry");

                    try
                    {
                        // The category is the enum member name of the collection, such as
                        // "Messages", "Warnings" or "Errors".
                        xmlWriter.WriteAttributeString("category", entry.OutputCollection.ToString());                        
                        xmlWriter.WriteElementString("message", entry.Message);
                        
                        if (entry.SourceLocation != null)
                        {
                            xmlWriter.WriteElementString("sourceFile", entry.SourceLocation.SourceFile);
                            // Line and column numbers use the current culture, so the digit format
                            // can depend on the machine's settings.
                            xmlWriter.WriteElementString("startLine", entry.SourceLocation.StartLine.ToString(CultureInfo.CurrentCulture));
                            xmlWriter.WriteElementString("endLine", entry.SourceLocation.EndLine.ToString(CultureInfo.CurrentCulture));
                            xmlWriter.WriteElementString("startColumn", entry.SourceLocation.StartColumn.ToString(CultureInfo.CurrentCulture));
                            xmlWriter.WriteElementString("endColumn", entry.SourceLocation.EndColumn.ToString(CultureInfo.CurrentCulture));
                        }

                        // An entry with an exception also holds its exception chain.
                        if (entry.Exception != null)
                        {
                            WriteExceptionElement(xmlWriter, "exception", entry.Exception);
                        }
                    }
                    finally
                    {
                        // The finally block keeps start and end elements balanced even when
                        // writing a child element throws.
                        xmlWriter.WriteEndElement();
                    }
                }
            }
            finally
            {
                // The root element is closed and the queue cleared even if writing fails. Entries
                // that were not written by then are lost rather than kept for a retry.
                xmlWriter.WriteEndElement();
                xmlWriter.Formatting = originalOutputFormatting;
                _entries.Clear();
            }
        }

        /// <summary>
        /// An empty elementName writes only the fields of the exception, with no wrapping element.
        /// The recursive call relies on this to nest each inner exception directly inside its
        /// innerException element.
        /// </summary>
        private void WriteExceptionElement(XmlTextWriter xmlWriter, string elementName, Exception ex)
        {
            if (!string.IsNullOrEmpty(elementName))
            {
                xmlWriter.WriteStartElement(elementName);
                xmlWriter.WriteAttributeString("category", "exception");
            }

            try
            {
                xmlWriter.WriteElementString("exceptionType", ex.GetType().FullName);
                xmlWriter.WriteElementString("message", ex.Message);
                // StackTrace is null for an exception that was never thrown. In that case the
                // writer emits an empty stackTrace element.
                xmlWriter.WriteElementString("stackTrace", ex.StackTrace);

                if (ex.InnerException != null)
                {
                    xmlWriter.WriteStartElement("innerException");

                    try
                    {
                        WriteExceptionElement(xmlWriter, string.Empty, ex.InnerException);
                    }
                    finally
                    {
                        xmlWriter.WriteEndElement();
                    }
                }
                else
                {
                    // An empty innerException element marks the end of the chain, so every
                    // exception element has the same set of children.
                    xmlWriter.WriteElementString("innerException", string.Empty);
                }
            }
            finally
            {
                if (!string.IsNullOrEmpty(elementName)) { xmlWriter.WriteEndElement(); }
            }
        }

        #endregion
        
        #endregion
        
        #region Fields & properties

        /// <summary>
        /// This is created when the type is first used and is never replaced, since Default has no
        /// setter.
        /// </summary>
        private static MSBuildTaskLog _default = new MSBuildTaskLog();
        
        private List<TaskLogEntry> _entries;
        /// <summary>
        /// The initial value, Indented, is applied to the writer only during FlushTo.
        /// </summary>
        private Formatting _outputFormatting = Formatting.Indented;

        #endregion
    }
}
