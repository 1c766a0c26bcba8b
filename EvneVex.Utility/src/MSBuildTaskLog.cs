namespace EvneVex.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// A class suitable for logging messages, warnings, and errors that will be asked
    /// for later, with all the trappings of a console-requested log.
    /// </summary>
    public partial class MSBuildTaskLog
    {
        /// <summary>
        /// One shared instance that every client writes into; entries from all callers pile up in
        /// it until the next flush clears them.
        /// </summary>
        private static MSBuildTaskLog defaultLog = new MSBuildTaskLog();

        /// <summary>
        /// Instance of the log that is shared with all clients.
        /// </summary>
        public static MSBuildTaskLog Default { get { return defaultLog; } }

        /// <summary>
        /// The list of log file entries.
        /// </summary>
        private List<LogEntry> LogEntryList { get; set; }

        /// <summary>
        /// The formatting of the output file, when serialization has been requested.
        /// </summary>
        public Formatting OutputFormatting { get; set; }

        /// <summary>
        /// A task that keeps track of warnings and errors
        /// </summary>
        public MSBuildTaskLog()
        {
            // initialize the list of log entries used by this task
            this.LogEntryList = new List<LogEntry>();

            // Indented output is the default; FlushTo applies this setting to the writer only
            // while it writes, then puts the writer's own setting back.
            this.OutputFormatting = Formatting.Indented;
        }

        #region Logging methods

        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="message">Message to add</param>
        /// <param name="messageArgs">Arguments with the message.  Message is formatted with String.Format.</param>
        public void LogMessage(string message, params object[] messageArgs)
        {
            // The message is formatted right away, when the entry is built, so a format string
            // whose placeholders don't match the args throws here, in the caller, not later at
            // flush time.
            this.LogEntryList.Add(new LogEntry(OutputCollection.Messages, message, messageArgs));
        }

        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="message">Message to format</param>
        /// <param name="messageArgs">Arguments with the message.  Message is formatted with String.Format.</param>
        public void LogMessage(string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            // The exception slot is null, so this entry is written as a plain LogEntry element
            // with its message and, if given, the source location.
            this.LogEntryList.Add(new LogEntry(OutputCollection.Messages, null, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }

        /// <summary>
        /// Log a warning
        /// </summary>
        /// <param name="message">Message to add</param>
        /// <param name="messageArgs">Arguments with the message.  Message is formatted with String.Format.</param>
        public void LogWarning(string message, params object[] messageArgs)
        {
            this.LogEntryList.Add(new LogEntry(OutputCollection.Warnings, message, messageArgs));
        }

        /// <summary>
        /// Log a warning
        /// </summary>
        /// <param name="message">Message to add</param>
        /// <param name="messageArgs">Arguments with the message.  Message is formatted with String.Format.</param>
        public void LogWarning(string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            this.LogEntryList.Add(new LogEntry(OutputCollection.Warnings, null, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }

        /// <summary>
        /// Log a warning from an Exception into the Warnings XML.
        /// </summary>
        /// <param name="exception">Exception to dump</param>
        public void LogWarningFromException(Exception exception)
        {
            // Only the exception is stored and the message is formatted from null. At flush time
            // the exception's type, message, stack trace and inner chain are written in the entry.
            this.LogEntryList.Add(new LogEntry(OutputCollection.Warnings, exception));
        }

        /// <summary>
        /// Log a warning from an Exception into the Warnings XML.
        /// </summary>
        /// <param name="exception">Exception to dump</param>
        public void LogWarningFromException(Exception exception, string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            // FlushTo writes the location and message kept here, then the exception details. The
            // subcategory, code and keyword never reach the output.
            this.LogEntryList.Add(new LogEntry(OutputCollection.Warnings, exception, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }

        /// <summary>
        /// Log a error message to the stream.
        /// </summary>
        /// <param name="message">Message to add</param>
        /// <param name="messageArgs">Arguments with the message.  Message is formatted with String.Format.</param>
        public void LogError(string message, params object[] messageArgs)
        {
            this.LogEntryList.Add(new LogEntry(OutputCollection.Errors, message, messageArgs));
        }

        /// <summary>
        /// Log a error message to the stream.
        /// </summary>
        /// <param name="message">Message to format</param>
        /// <param name="messageArgs">Arguments with the message.  Message is formatted with String.Format.</param>
        public void LogError(string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            this.LogEntryList.Add(new LogEntry(OutputCollection.Errors, null, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }

        /// <summary>
        /// Log a error from an Exception into the WiX Errors XML.
        /// </summary>
        /// <param name="exception">Exception to dump</param>
        public void LogErrorFromException(Exception exception)
        {
            this.LogEntryList.Add(new LogEntry(OutputCollection.Errors, exception));
        }

        /// <summary>
        /// Log a error from an Exception into the WiX Errors XML.
        /// </summary>
        /// <param name="exception">Exception to dump</param>
        public void LogErrorFromException(Exception exception, string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
        {
            // As with warnings, when an exception is present FlushTo writes the exception's
            // details after the message and source location.
            this.LogEntryList.Add(new LogEntry(OutputCollection.Errors, exception, subcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
        }

        /// <summary>
        /// Dump an exception as an XML node.
        /// </summary>
        /// <param name="writer">XmlWriter where the exception should be dumped.</param>
        /// <param name="exception">Exception to dump.</param>
        /// <param name="elementName">Name of outer element to write, or null to just write the inner element.</param>
        private void WriteExceptionAsXml(XmlTextWriter writer, string elementName, Exception exception)
        {
            // An empty name means the caller already opened the wrapper element, so only the inner
            // elements are written. The nested InnerException case depends on this.
            if (!String.IsNullOrEmpty(elementName))
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("private", "true");
            }

            // The finally closes the outer element even if writing a child throws, so the start
            // and end elements stay in pairs.
            try
            {
                writer.WriteElementString("Type", exception.GetType().FullName);
                writer.WriteElementString("Message", exception.Message);
                writer.WriteElementString("StackTrace", exception.StackTrace);

                if (exception.InnerException != null)
                {
                    writer.WriteStartElement("InnerException");

                    try
                    {
                        // Recurses once for each level of inner exceptions, and nests an
                        // InnerException element for each level.
                        this.WriteExceptionAsXml(writer, String.Empty, exception.InnerException);
                    }
                    finally
                    {
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    // An empty element marks the end of the chain, so every exception node has the
                    // same set of child elements.
                    writer.WriteElementString("InnerException", String.Empty);
                }
            }
            finally
            {
                if (!String.IsNullOrEmpty(elementName))
                {
                    writer.WriteEndElement();
                }
            }
        }
        #endregion

        /// <summary>
        /// Output the outputs to the Console.
        /// </summary>
        public void FlushToConsole()
        {
            // The writer is neither closed nor flushed here, so the output is only as complete as
            // Console.Out's own buffering makes it.
            this.FlushTo(new XmlTextWriter(Console.Out));
        }

        /// <summary>
        /// Passes the accumulated messages, warnings, and errors to a <c>XmlTextWriter</c>.
        /// </summary>
        /// <param name="xmlWriter">The <see cref="XmlTextWriter"/> to save the outputs to.</param>
        public void FlushTo(XmlTextWriter xmlWriter)
        {
            if (null == xmlWriter)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // The caller's formatting is saved so the finally block can restore it even if writing
            // throws.
            var oldFormatting = xmlWriter.Formatting;
            xmlWriter.Formatting = this.OutputFormatting;

            // All entries go under one BuildTaskLog root element, in the order they were logged.
            xmlWriter.WriteStartElement("BuildTaskLog");
            try
            {
                foreach (var logEntry in this.LogEntryList)
                {
                    xmlWriter.WriteStartElement("LogEntry");

                    try
                    {
                        // The import attribute holds the enum name of the collection, so the
                        // entry kind can be read back from the XML.
                        xmlWriter.WriteAttributeString("import", logEntry.OutputCollection.ToString());
                        xmlWriter.WriteElementString("Message", logEntry.Message);

                        if (logEntry.SourceLocation != null)
                        {
                            xmlWriter.WriteElementString("Source", logEntry.SourceLocation.SourceFile);

                            // Numbers are written with the current culture, so the digits in
                            // the output can differ between machines.
                            xmlWriter.WriteElementString("Line", logEntry.SourceLocation.StartLine.ToString(CultureInfo.CurrentCulture));

                            xmlWriter.WriteElementString("EndLine", logEntry.SourceLocation.EndLine.ToString(CultureInfo.CurrentCulture));

                            xmlWriter.WriteElementString("Column", logEntry.SourceLocation.StartColumn.ToString(CultureInfo.CurrentCulture));

                            xmlWriter.WriteElementString("EndColumn", logEntry.SourceLocation.EndColumn.ToString(CultureInfo.CurrentCulture));
                        }

                        // An entry with an exception also holds its exception chain.
                        if (null != logEntry.Exception)
                        {
                            this.WriteExceptionAsXml(xmlWriter, "Exception", logEntry.Exception);
                        }
                    }
                    finally
                    {
                        xmlWriter.WriteEndElement();
                    }
                }
            }
            finally
            {
                // The root is closed in finally so the XML stays well formed even if writing one
                // of the entries throws.
                xmlWriter.WriteEndElement();

                // The formatting is restored before the entries are cleared. The clear runs even
                // after a failure, so entries that were not written are lost.
                xmlWriter.Formatting = oldFormatting;

                // ensure that the log entries are cleared in case this task is not
                // discarded completely after being executed
                this.LogEntryList.Clear();
            }
        }

        /// <summary>
        /// A wix type error, warning, or message.
        /// </summary>
        private partial class LogEntry
        {
            /// <summary>
            /// Instantiate a new LogEntry.
            /// </summary>
            /// <param name="outputCollection">Type of log entry.</param>
            /// <param name="message">The message.</param>
            /// <param name="messageArgs">Arguments to the message.  The message itself is formatted with String.Format.</param>
            internal LogEntry(OutputCollection outputCollection, string message, params object[] messageArgs)
                : this(outputCollection, null, String.Empty, String.Empty, String.Empty, null, message, messageArgs)
            {
            }

            /// <summary>
            /// Instantiate a new LogEntry.
            /// </summary>
            /// <param name="outputCollection">Type of log entry.</param>
            /// <param name="message">The message.</param>
            /// <param name="messageArgs">Arguments to the message.  The message itself is formatted with String.Format.</param>
            internal LogEntry(OutputCollection outputCollection, Exception ex, string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
            {
                // The local time is stamped when the entry is built. FlushTo never writes it out.
                this.Timestamp = DateTime.Now;
                this.OutputCollection = outputCollection;
                this.Exception = ex;
                // With no arguments the message is kept as written; otherwise a null message makes
                // String.Format throw here. The short constructor passes null for the exception slot.
                this.Message = (messageArgs == null || messageArgs.Length == 0) ? message : String.Format(CultureInfo.CurrentCulture, message, messageArgs);
                this.Subcategory = subcategory;
                this.ErrorCode = errorCode;
                this.HelpKeyword = helpKeyword;
                this.SourceLocation = sourceLocation;
            }

            internal DateTime Timestamp { get; private set; }

            /// <summary>
            /// Kind of log entry.
            /// </summary>
            internal OutputCollection OutputCollection { get; private set; }

            /// <summary>
            /// The formatted log message.
            /// </summary>
            internal string Message { get; private set; }

            /// <summary>
            /// Field useful for sub-categorization of error or warning source.
            /// </summary>
            internal string Subcategory { get; private set; }

            /// <summary>
            /// The unique message identifier.
            /// </summary>
            internal string ErrorCode { get; private set; }

            /// <summary>
            /// Keyword for providing additional information on the message.
            /// </summary>
            internal string HelpKeyword { get; private set; }

            /// <summary>
            /// An optional exception for an error or warning.
            /// </summary>
            internal Exception Exception { get; private set; }

            /// <summary>
            /// The location associated with a message, warning or error.
            /// </summary>
            internal SourceLocation SourceLocation { get; private set; }
        }
    }
}
