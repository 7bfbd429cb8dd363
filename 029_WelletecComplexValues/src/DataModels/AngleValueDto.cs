/*
 * Holds an angle and the settings for displaying it as a record derived from ComplexValueDto. Each
 * private field backs a get/set property, and System.Text.Json reads and writes that property
 * under the camelCase name in its JsonPropertyName attribute. Properties missing from the incoming
 * JSON keep their field defaults.
 */
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;
public record AngleValueDto : ComplexValueDto
{
  /// <summary>
  /// The record's generated equality compares these fields, so two instances with the same angle,
  /// deviations, flags and texts are equal.
  /// </summary>
  private double value;
  private double upperDeviation;
  private double lowerDeviation;
  private AngleDisplayForm displayForm;
  private bool showDeviations;
  private bool showToleranceExtent;
  private bool showFrame;
  private bool showUnderline;
  private Brackets brackets;
  /// <summary>
  /// Nothing assigns textBefore or textAfter, so they stay null until set, and default serializer
  /// options then write them as JSON null.
  /// </summary>
  private string textBefore;
  private string textAfter;

  [JsonPropertyName("value")]
  public double Value { get => this.value; set => this.value = value; }

  [JsonPropertyName("upperDeviation")]
  public double UpperDeviation { get => this.upperDeviation; set => this.upperDeviation = value; }

  [JsonPropertyName("lowerDeviation")]
  public double LowerDeviation { get => this.lowerDeviation; set => this.lowerDeviation = value; }

  [JsonPropertyName("displayForm")]
  public AngleDisplayForm DisplayForm { get => this.displayForm; set => this.displayForm = value; }

  [JsonPropertyName("showDeviations")]
  public bool ShowDeviations { get => this.showDeviations; set => this.showDeviations = value; }

  [JsonPropertyName("showToleranceExtent")]
  public bool ShowToleranceExtent { get => this.showToleranceExtent; set => this.showToleranceExtent = value; }

  [JsonPropertyName("showFrame")]
  public bool ShowFrame { get => this.showFrame; set => this.showFrame = value; }

  [JsonPropertyName("showUnderline")]
  public bool ShowUnderline { get => this.showUnderline; set => this.showUnderline = value; }

  [JsonPropertyName("brackets")]
  public Brackets Brackets { get => this.brackets; set => this.brackets = value; }

  [JsonPropertyName("textBefore")]
  public string TextBefore { get => this.textBefore; set => this.textBefore = value; }

  [JsonPropertyName("textAfter")]
  public string TextAfter { get => this.textAfter; set => this.textAfter = value; }
}
