using CALLAREL.DataModel.Entities;

namespace CALLAREL.Standard.Evaluators
{
    /// <summary>
    /// A product with the points it gained in an evaluation.
    /// </summary>
    public sealed class EvaluatedProduct
    {
        public EProductBase Product { get; private set; }

        public int Points { get; private set; }

        public EvaluatedProduct(EProductBase product)
        {
            Product = product;
        }

        public void AwardPoint() => AwardPoints(1);

        public void AwardPoints(int points) => Points += points;
    }
}
