using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CALLAREL.DataModel.Dto
{
    /// <summary>
    /// DTO-Klasse für <see cref="InterpretationSelection"/>-Objekte.
    /// </summary>
    public class InterpretationSelectionDto
    {
        /// <summary>
        /// Die Messinterpretation, auf welche sich die <see cref="Ranges"/> beziehen.
        /// </summary>
        [JsonPropertyName(nameof(InterpretationSelection.Identifier))]
        public ProfileInterpretation Identifier { get; set; }

        /// <summary>
        /// Liste der wählbaren Hautprofil-Interpretations-Wertebereiche.
        /// </summary>
        [JsonPropertyName(nameof(InterpretationSelection.Ranges))]
        public List<SkinTypeInterpretationRange> Ranges { get; set; }

        /// <summary>
        /// Liste der vorausgewählten Hautprofil-Interpretations-Wertebereiche, wenn das Produkt für
        /// diese Messinterpretation verwendet wird.
        /// </summary>
        [JsonPropertyName(nameof(InterpretationSelection.SelectedRanges))]
        public List<SkinTypeInterpretationRange> SelectedRanges { get; set; }

        /// <summary>
        /// Konvertiert das Objekt in ein <see cref="InterpretationSelection"/>-Objekt.
        /// </summary>
        /// <returns>Als <see cref="InterpretationSelection"/> konvertiertes <see cref="InterpretationSelectionDto"/>-Objekt.</returns>
        public InterpretationSelection ToInterpretationSelection() => DtoToInterpretationSelection(this);

        /// <summary>
        /// Konvertiert das <see cref="InterpretationSelection"/>-Objekt in ein DTO-Objekt
        /// der Klasse <see cref="InterpretationSelectionDto"/>.
        /// </summary>
        /// <param name="selection">Das zu konvertierende  <see cref="InterpretationSelection"/>-Objekt.</param>
        /// <returns>Das aus dem Argumenten erstellte <see cref="InterpretationSelectionDto"/>.</returns>
        public static InterpretationSelectionDto InterpretationSelectionToDto(InterpretationSelection selection)
            => new InterpretationSelectionDto()
            {
                Identifier = selection.Identifier,
                Ranges = selection.Ranges,
                SelectedRanges = selection.SelectedRanges
            };

        /// <summary>
        /// Konvertiert das <see cref="InterpretationSelectionDto"/>-Objekt in ein <see cref="InterpretationSelection"/>-Objekt.
        /// </summary>
        /// <param name="dto">Das zu konvertierende <see cref="InterpretationSelectionDto"/>-Objekt.</param>
        /// <returns>Das aus dem Argumenten erstellte <see cref="InterpretationSelection"/>.</returns>
        public static InterpretationSelection DtoToInterpretationSelection(InterpretationSelectionDto dto)
        {
            // Ranges and SelectedRanges go through setter methods, not the initializer. Identifier
            // is the only value set directly.
            var selection = new InterpretationSelection()
            {
                Identifier = dto.Identifier,
            };

            selection.SetRanges(dto.Ranges);
            selection.SetSelectedRanges(dto.SelectedRanges);

            return selection;
        }
    }
}
