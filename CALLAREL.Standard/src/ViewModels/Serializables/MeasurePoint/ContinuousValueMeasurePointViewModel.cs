/*
 * Exposes a continuous-value measure point to bound views. Each mutator hands its arguments to the
 * wrapped model and then raises change notifications for the properties that read from it. Those
 * properties hold no state of their own: each get forwards to the model, so a view sees a change
 * only once a notification is raised for that property. ValueLists is raised only by the calls
 * that change value lists, not by the calls that only change defining values.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    /// <summary>
    /// 连续数值测量点视图模型类
    /// </summary>
    public class ContinuousValueMeasurePointViewModel : MeasurePointViewModelBase<DataModel.Serializables.MeasurePoint.ContinuousValueMeasurePoint>
    {
        /// <summary>
        /// 定义值的数值列表
        /// </summary>
        public List<double> DefiningValueList => MeasurePoint.DefiningValueList;

        /// <summary>
        /// 数值列表集
        /// </summary>
        public List<List<double>> ValueLists => MeasurePoint.ValueLists;

        /// <summary>
        /// 定义值集合（可绑定到UI列表控件）
        /// </summary>
        public ObservableCollection<double> DefiningValueCollection => new ObservableCollection<double>(DefiningValueList);

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="measurePoint">对应的测量点实体？</param>
        public ContinuousValueMeasurePointViewModel(DataModel.Serializables.MeasurePoint.ContinuousValueMeasurePoint measurePoint) : base(measurePoint)
        {

        }


        /// <summary>
        /// 追加定义值对应的数值列表到末尾
        /// </summary>
        /// <param name="values">新的数值列表</param>
        public void AppendValues(List<double> values)
        {
            // The model does the update. The notifications that follow are what make bindings
            // re-read the three forwarding properties.
            MeasurePoint.AppendValues(values);

            RaisePropertyChanged(() => ValueLists);
            RaisePropertyChanged(() => DefiningValueList);
            // DefiningValueCollection is built anew from DefiningValueList on every get. Raising
            // it hands a bound list a fresh copy, and edits made to that copy never reach the
            // model.
            RaisePropertyChanged(() => DefiningValueCollection);
        }

        /// <summary>
        /// 设置修改定义值对应的数值列表为新的数值列表
        /// </summary>
        /// <param name="values">新的数值列表</param>
        public void SetValues(List<double> values)
        {
            MeasurePoint.SetValues(values);

            RaisePropertyChanged(() => ValueLists);
            RaisePropertyChanged(() => DefiningValueList);
            RaisePropertyChanged(() => DefiningValueCollection);
        }


        /// <summary>
        /// 追加新的定义值到末尾
        /// </summary>
        /// <param name="value">新的定义值</param>
        public void AppendDefiningValue(double value)
        {
            // Unlike AppendValues, ValueLists is not raised here. A view bound only to ValueLists
            // will not refresh from this call.
            MeasurePoint.AppendDefiningValue(value);

            RaisePropertyChanged(() => DefiningValueList);
            RaisePropertyChanged(() => DefiningValueCollection);
        }

        /// <summary>
        /// 修改当前定义值为新的定义值
        /// </summary>
        /// <param name="value">新的定义值</param>
        public void SetDefiningValue(double value)
        {
            // As with AppendDefiningValue, only the two defining-value properties are announced
            // after the model is updated.
            MeasurePoint.SetDefiningValue(value);

            RaisePropertyChanged(() => DefiningValueList);
            RaisePropertyChanged(() => DefiningValueCollection);
        }

        /// <summary>
        /// 修改定义值列表为新的定义值列表
        /// </summary>
        /// <param name="values">新的数值列表</param>
        /// <param name="definingValue">新的定义值</param>
        public void SetValuesAndDefiningValue(List<double> values, double definingValue)
        {
            MeasurePoint.SetValuesAndDefiningValue(values, definingValue);

            RaisePropertyChanged(() => ValueLists);
            RaisePropertyChanged(() => DefiningValueList);
            RaisePropertyChanged(() => DefiningValueCollection);
        }

        /// <summary>
        /// 追加定义值对应的数值列表到列表末尾
        /// </summary>
        /// <param name="values">新的数值列表</param>
        /// <param name="definingValue">新的定义值</param>
        public void AppendValuesAndDefiningValue(List<double> values, double definingValue)
        {
            MeasurePoint.AppendValuesAndDefiningValue(values, definingValue);

            RaisePropertyChanged(() => ValueLists);
            RaisePropertyChanged(() => DefiningValueList);
            RaisePropertyChanged(() => DefiningValueCollection);
        }

        /// <summary>
        /// This base-class hook does not touch the model. It only makes bindings re-read all three
        /// list properties after the values are cleared.
        /// </summary>
        protected override void ValuesCleared()
        {
            RaisePropertyChanged(() => ValueLists);
            RaisePropertyChanged(() => DefiningValueList);
            RaisePropertyChanged(() => DefiningValueCollection);
        }

        public override void DeleteLastValue()
        {
            // After the model drops its last entry, all three properties are raised, the same set
            // as in AppendValues.
            MeasurePoint.DeleteLastValue();

            RaisePropertyChanged(() => ValueLists);
            RaisePropertyChanged(() => DefiningValueList);
            RaisePropertyChanged(() => DefiningValueCollection);
        }
    }
}
