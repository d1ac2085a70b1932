/*
 * Filters a consultation's product catalogue against the customer, the rule's categories, blocked
 * skin ranges and concerns, age group and measured skin areas, then scores the survivors and
 * groups them by brand and category. Evaluate does all the work and EvaluateAsync only moves it
 * onto the thread pool. Products dropped by the filters are exposed afterwards through
 * RemainingProducts, so that property is only meaningful after an evaluation call. Scores
 * accumulate on EvaluatedProduct wrappers, and the resulting brand lists are ordered by their
 * total points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Extensions;
using CALLAREL.Standard.Evaluators;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Standard.Evaluators
{
    /// <summary>
    /// Provides functionality to evaluate and rank 
    /// products for a given consultation.
    /// </summary>
    public sealed class ProductEvaluator
    {
        /// <summary>
        /// When UsedCategories is null, no category restriction is applied either in filtering or
        /// in grouping.
        /// </summary>
        private ProductEvaluationRule evaluationRule;
        /// <summary>
        /// Single-element set used to normalise face entries in the measured skin areas to exactly
        /// one Face.
        /// </summary>
        private static readonly PhysicalMeasurePoint[] facePoints = { PhysicalMeasurePoint.Face };
        /// <summary>
        /// Gets the products which remained unranked 
        /// because they didn't match the criteria.
        /// </summary>
        public IEnumerable<EProductBase> RemainingProducts
        {
            // Assigned by Evaluate as a deferred query, so it is computed from the inputs each
            // time it is enumerated.
            get;
            private set;
        }
        /// <summary>
        /// Gets a <see cref="bool"/> value indicating whether 
        /// there are any unranked products in the product list.
        /// </summary>
        public bool HasRemainingProducts
        {
            // Enumerating here runs the deferred Except query, including all of its filters.
            get { return RemainingProducts != null && RemainingProducts.Any(); }
        }
        public ProductEvaluator(ProductEvaluationRule rule)
        {
            evaluationRule = rule;
        }
        /// <summary>
        /// Ranks the provided products exclusive to 
        /// the provided evaluation criteria.
        /// </summary>
        /// <param name="products">Products which shall be ranked.</param>
        /// <param name="customer">Subject which participates in this consultation.</param>
        /// <param name="interpretations">Interpretations to consider.</param>
        /// <param name="concerns">Concerns to consider.</param>
        /// <param name="measuredSkinAreas">Measured skin areas.</param>
        /// <returns>Asynchronous task.</returns>
        public Task<IEnumerable<ProductGroupList>> EvaluateAsync
        (
            IEnumerable<EProductBase> products,
            ESubject customer,
            IEnumerable<SkinTypeInterpretationRange> interpretations,
            IEnumerable<SkinConcern> concerns,
            IEnumerable<PhysicalMeasurePoint> measuredSkinAreas
        )
        {
            // Evaluate also sets RemainingProducts, which happens on the pool thread before the
            // task completes.
            return Task.Run(() => Evaluate(products, customer, interpretations, concerns, measuredSkinAreas));
        }

        /// <summary>
        /// Ranks the provided products exclusive to 
        /// the provided evaluation criteria.
        /// </summary>
        /// <param name="products">Products which shall be ranked.</param>
        /// <param name="customer">Subject which participates in this consultation.</param>
        /// <param name="interpretations">Interpretations to consider.</param>
        /// <param name="concerns">Concerns to consider.</param>
        /// <param name="measuredSkinAreas">Measured skin areas.</param>
        /// <returns>Grouped and ranked product list.</returns>
        public IEnumerable<ProductGroupList> Evaluate
        (
            IEnumerable<EProductBase> products,
            ESubject customer,
            IEnumerable<SkinTypeInterpretationRange> interpretations,
            IEnumerable<SkinConcern> concerns,
            IEnumerable<PhysicalMeasurePoint> measuredSkinAreas
        )
        {
            var visibleProducts = products.Where(f => !f.IsHidden);
            List<PhysicalMeasurePoint> relevantSkinAreas;
            // Face entries are stripped and one Face is re-added, so [Face, Hand, Face] becomes
            // [Hand, Face].
            if (measuredSkinAreas.Intersect(facePoints).Count() > 0)
            {
                // face must be consider
                relevantSkinAreas = measuredSkinAreas.Where(f => !facePoints.Contains(f)).ToList();
                relevantSkinAreas.Add(PhysicalMeasurePoint.Face);
            }
            else
            {
                // An empty list here makes the skin-area filter below reject every product.
                relevantSkinAreas = measuredSkinAreas.ToList();
            }
            var gender = customer.Gender == Gender.Undefined
                ? Gender.Undefined : customer.Gender;
            // Hidden products are materialized once. The filters below stay deferred and are only
            // re-evaluated when filteredProducts is enumerated.
            IEnumerable<EProductBase> filteredProducts = visibleProducts.ToList();
            // Keeps only products sharing at least one category with the rule.
            if (evaluationRule.UsedCategories != null)
            {
                filteredProducts = filteredProducts.Where(c => c.Categories.Any(v => evaluationRule.UsedCategories.Contains(v)));
            }
            if (interpretations != null)
            {
                // A product is excluded if any of its blocked ranges appears in the
                // interpretations; null interpretations skip this check.
                filteredProducts = filteredProducts.Where(c => !c.BlockedRanges.Any(v => interpretations.Contains(v)));
            }
            if (concerns != null)
            {
                filteredProducts = filteredProducts.Where(c => !c.BlockedConcerns.Any(v => concerns.Contains(v)));
            }
            // If the customer's gender is Undefined, only products with an Undefined specification
            // pass.
            filteredProducts = filteredProducts
                .Where(c => c.GenderSpecification == Gender.Undefined || c.GenderSpecification == gender);
            // Without a birth date, age is not filtered; otherwise the product must list the
            // customer's age group.
            if (customer.BirthDate != null)
            {
                var customerAgeGroup = customer.BirthDate.Value.ToAgeGroup();
                filteredProducts = filteredProducts.Where(c => c.AgeGroups.Any(v => v == customerAgeGroup));
            }

            // filter by skin area
            filteredProducts = filteredProducts.Where
            (
                c => SkinAreaHelper.GetSkinAreasByCategories(c.Categories).Any(v => relevantSkinAreas.Contains(v))
            );

            // Except compares against the fully filtered sequence, so a product rejected by any
            // filter ends up here.
            RemainingProducts = visibleProducts.Except(filteredProducts);
            // rank products
            var ranked = filteredProducts.Select(f => new EvaluatedProduct(f)).ToList();
            // award gender points first
            foreach
            (
                var p
                in ranked
                    .Where(p => p.Product.GenderSpecification != Gender.Undefined
                        && p.Product.GenderSpecification == gender)
                    .ToList()
            )
            {
                // Gender-neutral products get no gender award; only an exact, defined match does.
                p.AwardPoint();
            }
            // Only products with usage selections enter this loop, so UsageConcerns of a product
            // without selections are never scored.
            foreach
            (
                var p
                in ranked
                    .Where(p => p.Product.UsageSelections.Any())
                    .ToList()
            )
            {
                foreach (var u in p.Product.UsageSelections)
                {
                    bool matchesInterpretations = false, matchesConcerns = false;
                    if (interpretations != null)
                    {
                        matchesInterpretations = u.SelectedRanges.Any(f => interpretations.Contains(f));
                    }
                    if (concerns != null)
                    {
                        matchesConcerns = u.SelectedRanges.Any(s => s.IsEqualToConcerns(concerns));
                    }
                    if (matchesInterpretations || matchesConcerns)
                    {
                        // A selection covering all ranges earns 2, a narrower one 3; a product
                        // with one full and one partial matching selection gains 5.
                        if (u.AllRangesSelected)
                        {
                            p.AwardPoints(2);
                        }
                        else
                        {
                            p.AwardPoints(3);
                        }
                    }
                }
                foreach (var c in p.Product.UsageConcerns)
                {
                    bool matchesInterpretations = false, matchesConcerns = false;
                    if (interpretations != null)
                    {
                        matchesInterpretations = c.IsEqualToInterpretationRanges(interpretations);
                    }
                    if (concerns != null)
                    {
                        matchesConcerns = concerns.Contains(c);
                    }
                    if (matchesInterpretations || matchesConcerns)
                    {
                        // Each usage concern matching an interpretation or a listed concern adds
                        // 2.
                        p.AwardPoints(2);
                    }
                }
            }

            foreach
            (
                var p
                in ranked
                    .Where(p => p.Product.Brand.IsFavorite)
                    .ToList()
            )
            {
                // Favourite brand and favourite product awards stack, giving 6 to a favourite
                // product of a favourite brand.
                p.AwardPoints(3);
            }
            foreach
            (
                var p
                in ranked
                    .Where(p => p.Product.IsFavorite)
                    .ToList()
            )
            {
                p.AwardPoints(3);
            }

            var presult = new List<ProductGroup>();
            foreach (var b in ranked.GroupBy(f => f.Product.Brand))
            {
                // Categories are deduplicated per brand, and restricted to the rule's categories
                // when it has any.
                var categories = evaluationRule.UsedCategories != null
                    ? b.SelectMany(f => f.Product.Categories).Distinct().Where(c => evaluationRule.UsedCategories.Contains(c))
                    : b.SelectMany(f => f.Product.Categories).Distinct();
                // A product in several categories appears in a group for each of them, with the
                // same points.
                foreach (var c in categories)
                {
                    // Products within the group are ordered by their points, highest first.
                    var ps = b.Where(p => p.Product.Categories != null)
                        .Where(p => p.Product.Categories.Contains(c))
                        .OrderByDescending(p => p.Points)
                        .Select(p => p.Product);
                    // Each category came from at least one product of this brand, so the count in
                    // the divisor is never zero.
                    var avg = b.Where(p => p.Product.Categories != null).Where(p => p.Product.Categories.Contains(c)).Sum(p => p.Points) /
                              b.Where(p => p.Product.Categories != null).Count(p => p.Product.Categories.Contains(c));

                    var grp = new ProductGroup(c, b.Key, ps, (int)avg, false, true);
                    presult.Add(grp);
                }
            }
            // Groups are gathered again per brand into lists, and brands are ordered by each
            // list's TotalPoints, highest first.
            return presult.GroupBy(p => p.Brand)
                .Select(p => new ProductGroupList(p.Key, p))
                .OrderByDescending(p => p.TotalPoints);

        }
    }
}
