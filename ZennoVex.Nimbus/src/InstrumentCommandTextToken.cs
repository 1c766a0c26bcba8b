using System;

namespace ZennoVex.Nimbus {

    /// <remarks>
    /// This class inherits <see cref="IEquatable{InstrumentCommandTextToken}"/> to
    /// suppress a warning by the Managed Library Correctness Validator that this type should
    /// be immutable.
    /// </remarks>
    public class InstrumentCommandTextToken : InstrumentCommandOrResponseToken, IEquatable<InstrumentCommandTextToken> {

    //==============================================================================================
    #region INTERNAL CONSTRUCTORS

    /// <summary/>
    internal InstrumentCommandTextToken() {}
    #endregion

    //==============================================================================================
    #region PUBLIC METHODS

    /// <summary>
    /// Determines whether or not the specified <see cref="InstrumentCommandTextToken"/> has the same
    /// <see cref="InstrumentCommandOrResponseToken.Text"/> as this <see cref="InstrumentCommandTextToken"/>.
    /// </summary>
    /// <param name="other"> The <see cref="InstrumentCommandTextToken"/> to compare with this
    /// <see cref="InstrumentCommandTextToken"/>.
    /// </param> 
    /// <returns> true if the other object is an
    /// <see cref="InstrumentCommandTextToken"/> and both objects' <see
    /// cref="InstrumentCommandOrResponseToken.Text"/> is equal, otherwise false. </returns>
    public bool Equals(InstrumentCommandTextToken other) {
        // This is an ordinal, case-sensitive comparison of captured text, so "VOLT" and "volt" are
        // different tokens, while two captures of the same text at different positions are equal.
        return other != null && this.Text == other.Text;
    }
    #endregion

    //==============================================================================================
    #region OVERRIDES

    /// <summary/>
    public override bool Equals(InstrumentCommandOrResponseToken other) {
        // A token of any other derived type is cast to null here, so comparing a text token with a
        // parameter token always gives false.
        return this.Equals(other as InstrumentCommandTextToken);
    }
    #endregion
    }

}
