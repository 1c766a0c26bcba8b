namespace ZennoVex.IviDriver.ObjectModel
{
   /// <summary>
   /// Base class for specific-IVI driver collections.
   /// </summary>
   public abstract class ModelSpecificCollection
   {
      #region Public Methods

      /// <summary>
      /// Derived collections decide how the model string is matched; this base class sets no case
      /// rule and no handling for null or empty input.
      /// </summary>
      public abstract bool ContainsModel(string model);

      #endregion
   }
}
