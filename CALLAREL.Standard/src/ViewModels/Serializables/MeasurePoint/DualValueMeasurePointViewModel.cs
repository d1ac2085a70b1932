/*
 * Exposes a dual-value measure point whose readings are stored as pairs and which carries a second
 * defining value. A second interpretation range view model wraps the model's second range.
 * Whenever the base class reports that the defining values or the interpretation range have
 * changed, that range is given the current SecondDefiningValue. The mutators forward to the model
 * and raise DualValues so that bindings refresh.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    /// <summary>
    /// 双数值测量点视图模型类
    /// </summary>
    public class DualValueMeasurePointViewModel : MeasurePointViewModelBase<DataModel.Serializables.MeasurePoint.DualValueMeasurePoint>
    {
        /// <summary>
        /// 数值列表
        /// </summary>
        public List<DataModel.Serializables.DualValueSet> DualValues => MeasurePoint.DualValues;
        /// <summary>
        /// 次要定义值
        /// </summary>
        public double? SecondDefiningValue => MeasurePoint.SecondDefiningValue;

        /// <summary>
        /// This field is assigned in the constructor and afterwards only through the internal
        /// setter of SecondInterpretationRange.
        /// </summary>
        private MeasurementInterpretation.MeasurementInterpretationRangeViewModel _secondInterpretationRange;

        /// <summary>
        /// 次要解读范围
        /// </summary>
        public MeasurementInterpretation.MeasurementInterpretationRangeViewModel SecondInterpretationRange
        {
            get => _secondInterpretationRange;
            internal set
            {
                // 解绑
                UnsubscribeInterpretationRangeEvents(value);

                // 设置
                SetProperty(ref _secondInterpretationRange, value);

                // 绑定
                SubscribeInterpretationRangeEvents(value);
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="measurePoint">对应的测量点实体</param>
        public DualValueMeasurePointViewModel(DataModel.Serializables.MeasurePoint.DualValueMeasurePoint measurePoint) : base(measurePoint)
        {
            // Wraps the model's second range so that the overrides below can push
            // SecondDefiningValue into it through SetValue.
            SecondInterpretationRange = new MeasurementInterpretation.MeasurementInterpretationRangeViewModel(measurePoint.SecondInterpretationRange);
        }


        /// <summary>
        /// 追加数值到末尾
        /// </summary>
        /// <param name="firstValue">第一个新数值</param>
        /// <param name="secondValue">第二个新数值</param>
        public void AppendValue(double firstValue, double secondValue)
        {
            // Only DualValues is raised. SecondDefiningValue is refreshed through
            // OnDefiningValuesChanged instead.
            MeasurePoint.AppendValue(firstValue, secondValue);
            RaisePropertyChanged(() => DualValues);
        }

        /// <summary>
        /// 设置双数值
        /// </summary>
        /// <param name="firstValue">第一个新数值</param>
        /// <param name="secondValue">第二个新数值</param>
        public void SetValue(double firstValue, double secondValue)
        {
            MeasurePoint.SetValue(firstValue, secondValue);
            RaisePropertyChanged(() => DualValues);
        }

        protected override void ValuesCleared()
        {
            RaisePropertyChanged(() => DualValues);
            RaisePropertyChanged(() => SecondDefiningValue);
        }

        public override void DeleteLastValue()
        {
            // On an empty pair list no notification is raised. Otherwise only DualValues is
            // announced.
            if (DualValues.Count > 0)
            {
                RaisePropertyChanged(() => DualValues);
            }
        }

        protected override void OnDefiningValuesChanged()
        {
            // The base runs first, so its own handling of the defining values is complete before
            // the second range and SecondDefiningValue are updated.
            base.OnDefiningValuesChanged();

            // 次级范围线设置
            SecondInterpretationRange?.SetValue(SecondDefiningValue);

            // The ?. on the range call above skips the update while SecondInterpretationRange is
            // still null.
            RaisePropertyChanged(() => SecondDefiningValue);
        }

        protected override void OnInterpretationRangeChanged()
        {
            base.OnInterpretationRangeChanged();

            // This keeps the second range in step after the primary range changes. For example,
            // with SecondDefiningValue 2.5 the range is set to 2.5 again, and with null it is set
            // to null.
            SecondInterpretationRange?.SetValue(SecondDefiningValue);
        }
    }
}
