namespace CALLAREL.DataModel.Filters
{
    /// <summary>
    ///  This class is used to create a ration between a name of class and its setting
    /// </summary>
    public abstract class TypeFilter
    {
        /// <summary>
        /// Protected so only derived types can create it.
        /// </summary>
        protected TypeFilter()
        {
        }
    }

    /// <summary>
    ///  This class is used to create a ration between a name of class and its setting
    /// </summary>
    /// <typeparam name="T">The dataModel filter class that is used for the setting.</typeparam>
    public class TypeFilter<T> : TypeFilter
    {
        /// <summary>
        /// The type argument names the filter class whose setting this object stands for; the class
        /// itself holds no state.
        /// </summary>
        public TypeFilter()
        {
        }
    }
}
