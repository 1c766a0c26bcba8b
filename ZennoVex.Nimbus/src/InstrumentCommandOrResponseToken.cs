using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace ZennoVex.Nimbus {

    /// <remarks>
    /// This class inherits <see cref="IEquatable{InstrumentCommandOrResponseToken}"/> to
    /// suppress a warning by the Managed Library Correctness Validator that this type should
    /// be immutable.
    /// </remarks>
    /// <seealso cref="InstrumentCommandTextToken"/>
    /// <seealso cref="InstrumentCommandOrResponseParameterToken"/>
    [DebuggerDisplay("{GetDebugDisplay()}")]
    public abstract class InstrumentCommandOrResponseToken : IEquatable<InstrumentCommandOrResponseToken> {

    //==============================================================================================
    #region PRIVATE FIELDS

    /// <summary>
    /// Specifies the spelling of this element as it appeared when the containing
    /// <see cref="InstrumentCommandOrResponseSpecifier"/> was parsed from its textual representation.
    /// </summary>
    private Capture kCapture;
    #endregion

    //==============================================================================================
    #region PUBLIC METHODS

    /// <summary>
    /// Determines whether or not the specified <see cref="Object"/> has the same
    /// <see cref="Capture"/> as this <see cref="InstrumentCommandOrResponseToken"/>.
    /// </summary>
    /// <param name="other"> The object to compare with this
    /// <see cref="InstrumentCommandOrResponseToken"/>.
    /// </param> 
    /// <returns> true if the other object is an
    /// <see cref="InstrumentCommandOrResponseToken"/> and both objects' <see
    /// cref="Capture"/> properties have the same
    /// <see cref="System.Text.RegularExpressions.Capture.Value"/>, otherwise false. </returns>
    public abstract bool Equals(InstrumentCommandOrResponseToken other);
    #endregion

    //==============================================================================================
    #region PUBLIC PROPERTIES

    /// <summary>
    /// Gets the regular expression capture for this token.
    /// </summary>
    public Capture Capture {
        // The setter is internal, so only code in this assembly, such as the parser that builds
        // the token, can attach a capture.
        get { return this.kCapture; }
        // Nothing stops the capture being replaced after construction, so Text and equality can
        // change over the token's life.
        internal set { this.kCapture = value; }
    }

    /// <summary>
    /// Gets the text for this token.
    /// </summary>
    public string Text {
        // Capture is null until it is assigned, and reading Text before then throws
        // NullReferenceException, so ToString and the debugger display fail on an unpopulated
        // token.
        get { return this.Capture.Value; }
    }
    #endregion

    //==============================================================================================
    #region PROTECTED METHODS

    /// <summary>
    /// When overridden in a derived class, gets the debug text for this token.
    /// </summary>
    /// <returns>The string for debugger display.</returns>
    protected virtual string GetDebugDisplay() {
        // The debugger display attribute calls this by name, so renaming or removing it breaks the
        // debugger view without a compile error.
        return this.Text;
    }
    #endregion

    //==============================================================================================
    #region OVERRIDES

    /// <summary>
    /// Returns a string that represents this <see cref="InstrumentCommandOrResponseToken"/>,
    /// the text of the command or response, unchanged.
    /// </summary>
    /// <returns> The text of this <see cref="InstrumentCommandOrResponseToken"/>. </returns>
    /// <seealso cref="Text"/>
    public override string ToString() {
        // This returns the captured text unchanged and adds nothing else, so a command rebuilt by
        // joining ToString results matches the parsed input character for character.
        return this.Text;
    }
    #endregion
    }

}
