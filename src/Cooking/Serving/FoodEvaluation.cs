/*
 * Evaluate turns a list of FoodControllers into averages of each taste property weighted by size,
 * both over the whole dish and per FoodConfig. FormatResult then turns those numbers into two
 * label lists, picking the builder from the current language code: Chinese uses localized terms
 * through T, and every other language uses fixed English. The right list is aligned index by index
 * with the left list and holds an alternative label, or null where there is none. Because Evaluate
 * clears everything first, FormatResult always reads the most recent evaluation.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Mai.Extensions;

namespace Cooking.Serving
{
  /// <summary>
  /// Add takes values that are already multiplied by size, and FinishAdding divides by the total
  /// size to give weighted means. FinishAdding must run once, after the last Add. Example: blood
  /// added as 0.1×0.5 = 0.05 and 0.3×1.0 = 0.3 gives (0.05+0.3)/0.4 = 0.875. With a total size of
  /// zero the float division yields NaN.
  /// </summary>
  public class FoodResult
  {
    public float blood;
    public float salt;
    public float size;
    public float ripe;

    public void Add(float size, float blood, float salt, float ripe)
    {
      this.blood += blood;
      this.salt += salt;
      this.size += size;
      this.ripe += ripe;
    }

    public void FinishAdding()
    {
      blood /= size;
      salt /= size;
      ripe /= size;
    }
  }

  public class FoodEvaluation
  {
    public enum FormatType
    {
      Taste,
      Dish
    }

    public float size;

    public float temperature;

    public float spicy;

    public float salt;

    /// <summary>
    /// Keyed by FoodConfig, so pieces that share a config merge into one entry.
    /// </summary>
    public Dictionary<FoodConfig, FoodResult> foodResults = new();

    public float oil;
    public float soySauce;

    public float blood;
    public float ripe;

    public void Clear()
    {
      size = 0;
      temperature = 0;
      spicy = 0;
      salt = 0;
      foodResults.Clear();
      oil = 0;
      soySauce = 0;
      blood = 0;
      ripe = 0;
    }

    /// <summary>
    /// Each piece is weighted by noRipeSize. Spiciness comes from config.spicyPerSize rather than
    /// from the piece's state. Example: pieces of size 0.1 at 20° and 0.3 at 60° give (2+18)/0.4 =
    /// 50°. An empty list leaves size at 0, so every average becomes NaN.
    /// </summary>
    public void Evaluate(List<FoodController> foods)
    {
      Clear();
      foreach (var foodController in foods)
      {
        var state = foodController.foodState;
        var config = foodController.foodConfig;
        if (!foodResults.ContainsKey(config))
        {
          foodResults.Add(config, new FoodResult());
        }

        var noRipeSize = state.noRipeSize;
        size += noRipeSize;
        temperature += state.temperature * noRipeSize;
        salt += state.SaltTaste * noRipeSize;
        spicy += config.spicyPerSize * noRipeSize;
        soySauce += state.soySauce * noRipeSize;
        ripe += state.ripe * noRipeSize;
        oil += state.oil * noRipeSize;
        blood += state.blood * noRipeSize;

        foodResults[config].Add(noRipeSize, state.blood * noRipeSize, state.SaltTaste * noRipeSize, state.ripe * noRipeSize);
      }

      // Dividing only after the loop turns the running sums into weighted means.
      temperature /= size;
      salt /= size;
      spicy /= size;
      soySauce /= size;
      ripe /= size;
      oil /= size;
      blood /= size;

      foreach (var (_, foodResult) in foodResults)
      {
        foodResult.FinishAdding();
      }
    }

    public string[] FormatStatistics()
    {
      var result = new List<string>();
      result.Add($"Size: {size}");
      result.Add($"temp: {temperature}");
      result.Add($"salt: {salt}");
      result.Add($"spicy: {spicy}");
      result.Add($"oil: {oil}");
      result.Add($"soySauce: {soySauce}");
      result.Add($"blood: {blood}");
      result.Add($"ripe: {ripe}");

      foreach (var foodResult in foodResults)
      {
        var foodName = foodResult.Key.localizedName;
        var map = foodResult.Value;
        result.Add($"{foodName}.salt: {map.salt}");
        result.Add($"{foodName}.blood: {map.blood}");
        result.Add($"{foodName}.ripe: {map.ripe}");
      }

      return result.ToArray();
    }

    /// <summary>
    /// These names are dropped from the side-ingredient list only when there are more than three
    /// side names; they are matched against localizedName.
    /// </summary>
    public static readonly string[] ignorableNames = new[] { "Garlic", "Ginger", "Scallion" };

    /// <summary>
    /// Only "zh-CN" goes to the Chinese builder. Dish adds a portion label and a cooking method,
    /// while Taste leaves both out.
    /// </summary>
    public (List<string> left, List<string> right) FormatResult(FormatType formatType = FormatType.Dish)
    {
      var language = LocalizationManager.CurrentLanguageCode;
      return language switch
      {
        "zh-CN" => FormatCNResult(formatType),
        _ => FormatENResult(formatType)
      };
    }

    /// <summary>
    /// Looks up a translation under the "Taste/" category.
    /// </summary>
    string T(string term) =>
      LocalizationManager.GetTranslation("Taste/" + term);

    private (List<string> left, List<string> right) FormatCNResult(FormatType formatType = FormatType.Dish)
    {
      var attributes = new List<string>();
      var cooking = new List<string>();
      var food = new List<string>();
      var leftResult = new List<string>();
      var rightResult = new List<string>();
      var attributesRight = new List<string>();
      var foodMethodRight = new List<string>();
      var foodRight = new List<string>();

      // The checks use strict greater-than, so size 0.25 gives "For 2 People" with "For 1 People"
      // on the right, and exactly 0.3 also falls into "For 2 People".
      if (formatType == FormatType.Dish)
      {
        if (size > 0.3f)
        {
          attributes.Add(T("For 3 People"));
          attributesRight.Add(T("For 2 People"));
        }
        else if (size > 0.2f)
        {
          attributes.Add(T("For 2 People"));
          attributesRight.Add(T("For 1 People"));
        }
        else if (size > 0.1f)
        {
          attributes.Add(T("For 1 People"));
          attributesRight.Add(T("For 2 People"));
        }
        else
        {
          attributes.Add(T("Appetizer"));
          attributesRight.Add(T("For 1 People"));
        }
      }

      // Example: spicy 1.0 fails the 1.2 check and passes 0.8, giving "Very Spicy" on the left and
      // "Spicy" on the right.
      if (spicy > 1.2f)
      {
        attributes.Add(T("Super Spicy"));
        attributesRight.Add(T("Very Spicy"));
      }
      else if (spicy > 0.8f)
      {
        attributes.Add(T("Very Spicy"));
        attributesRight.Add(T("Spicy"));
      }
      else if (spicy > 0.4f)
      {
        attributes.Add(T("Spicy"));
        attributesRight.Add(T("Mildly Spicy"));
      }
      else
      {
        attributes.Add(T("Not Spicy"));
        attributesRight.Add(T("Mildly Spicy"));
      }

      // Order matters: values from 0.1 up to 0.5 fall through to "Moderately Salty", and only
      // values below 0.1 count as bland.
      if (salt > 0.8f)
      {
        attributes.Add(T("Very Salty"));
        attributesRight.Add(T("Salty"));
      }
      else if (salt > 0.5f)
      {
        attributes.Add(T("Salty"));
        attributesRight.Add(T("Very Salty"));
      }
      else if (salt < 0.1f)
      {
        attributes.Add(T("Bland"));
        attributesRight.Add(T("Moderately Salty"));
      }
      else
      {
        attributes.Add(T("Moderately Salty"));
        attributesRight.Add(T("Salty"));
      }

      // Well-done needs ripe above 0.99 here, while the English builder uses 0.9.
      if (ripe > 0.99f)
      {
        attributes.Add(T("Well-done"));
        attributesRight.Add(T("Medium-well"));
      }
      else if (ripe > 0.7f)
      {
        attributes.Add(T("Medium-well"));
        attributesRight.Add(T("Medium"));
      }
      else if (ripe > 0.5f)
      {
        attributes.Add(T("Medium"));
        attributesRight.Add(T("Medium-rare"));
      }
      else if (ripe > 0.3f)
      {
        attributes.Add(T("Medium-rare"));
        attributesRight.Add(T("Rare"));
      }
      else if (ripe > 0.1f)
      {
        attributes.Add(T("Rare"));
        attributesRight.Add(T("Raw"));
      }
      else
      {
        attributes.Add(T("Raw"));
        attributesRight.Add(T("Bloody"));
      }

      string cookMethod = null;
      string cookMethodRight = null;

      // Ripe food counts as stir-fried. Otherwise the connector term is used, and "Salad" is put
      // at the front of the food list with "Sashimi" as its alternative.
      if (formatType == FormatType.Dish)
      {
        if (ripe > 0.3f)
        {
          cookMethod = T("Stir-fried");
          cookMethodRight = T("Roasted");
        }
        else
        {
          cookMethod = T("with");
          cookMethodRight = T("RawCookMethod2");
          food.Insert(0, T("Salad"));
          foodRight.Insert(0, T("Sashimi"));
        }
      }

      var names = new List<string>();
      string main = T("Air");

      // The main ingredient is the config with the largest summed size. The strict comparison
      // keeps the earlier one on a tie, and with no results the main stays "Air". A localized name
      // shared by several configs is listed once.
      float biggest = 0.0f;
      foreach (var pair in foodResults)
      {
        var foodName = pair.Key.localizedName;
        if (!names.Contains(foodName))
        {
          names.Add(foodName);
        }

        if (pair.Value.size > biggest)
        {
          main = foodName;
          biggest = pair.Value.size;
        }
      }

      names.Remove(main);

      // Side names are joined with no separator, and ignorable names are dropped only when there
      // are more than three side names.
      var namesString = "";
      var count = names.Count;
      if (count > 0)
      {
        for (int i = 0; i < count; i++)
        {
          var str = names[i];
          if (count <= 3 || !ignorableNames.Contains(names[i]))
          {
            namesString += $"{str}";
          }
        }
      }

      // The Chinese order is side ingredients, then the method, then the main; the right list gets
      // null for both name slots.
      cooking.Add(namesString);
      foodMethodRight.Add(null);

      if (!string.IsNullOrEmpty(cookMethod))
      {
        cooking.Add(cookMethod);
        foodMethodRight.Add(cookMethodRight);
      }

      cooking.Add(main);
      foodMethodRight.Add(null);

      // The final order is attributes, then cooking, then food, in both lists.
      leftResult.AddRange(attributes);
      leftResult.AddRange(cooking);
      leftResult.AddRange(food);
      rightResult.AddRange(attributesRight);
      rightResult.AddRange(foodMethodRight);
      rightResult.AddRange(foodRight);
      return (leftResult, rightResult);
    }

    private (List<string> left, List<string> right) FormatENResult(FormatType formatType = FormatType.Dish)
    {
      var attributes = new List<string>();
      var cooking = new List<string>();
      var food = new List<string>();
      var leftResult = new List<string>();
      var rightResult = new List<string>();
      var attributesRight = new List<string>();
      var foodMethodRight = new List<string>();
      var foodRight = new List<string>();

      if (formatType == FormatType.Dish)
      {
        // Portion labels go into the food list, so in English they come after the dish name rather
        // than first as in the Chinese builder.
        if (size > 0.3f)
        {
          food.Add("For 3 People");
          foodRight.Add("For 2 People");
        }
        else if (size > 0.2f)
        {
          food.Add("For 2 People");
          foodRight.Add("For 1 People");
        }
        else if (size > 0.1f)
        {
          food.Add("For 1 People");
          foodRight.Add("For 2 People");
        }
        else
        {
          food.Add("Appetizer");
          foodRight.Add("For 1 People");
        }
      }


      // Below 20 gives "Cold" and below 40 gives "Warm"; at 40 or above, neither list gets a
      // temperature entry.
      if (temperature < 20)
      {
        attributes.Add("Cold");
        attributesRight.Add("Warm");
      }
      else if (temperature < 40)
      {
        attributes.Add("Warm");
        attributesRight.Add("Cold");
      }

      if (spicy > 1.2f)
      {
        attributes.Add("Super Spicy");
        attributesRight.Add("Very Spicy");
      }
      else if (spicy > 0.8f)
      {
        attributes.Add("Very Spicy");
        attributesRight.Add("Spicy");
      }
      else if (spicy > 0.4f)
      {
        attributes.Add("Spicy");
        attributesRight.Add("Mildly Spicy");
      }
      else
      {
        attributes.Add("Not Spicy");
        attributesRight.Add("Mildly Spicy");
      }

      if (salt > 0.8f)
      {
        attributes.Add("Very Salty");
        attributesRight.Add("Salty");
      }
      else if (salt > 0.5f)
      {
        attributes.Add("Salty");
        attributesRight.Add("Very Salty");
      }
      else if (salt < 0.1f)
      {
        attributes.Add("Bland");
        attributesRight.Add("Moderately Salty");
      }
      else
      {
        attributes.Add("Moderately Salty");
        attributesRight.Add("Salty");
      }

      if (ripe > 0.9f)
      {
        attributes.Add("Well-done");
        attributesRight.Add("Medium-well");
      }
      else if (ripe > 0.7f)
      {
        attributes.Add("Medium-well");
        attributesRight.Add("Medium");
      }
      else if (ripe > 0.5f)
      {
        attributes.Add("Medium");
        attributesRight.Add("Medium-rare");
      }
      else if (ripe > 0.3f)
      {
        attributes.Add("Medium-rare");
        attributesRight.Add("Rare");
      }
      else if (ripe > 0.1f)
      {
        attributes.Add("Rare");
        attributesRight.Add("Raw");
      }
      else
      {
        attributes.Add("Raw");
        attributesRight.Add("Bloody");
      }

      // A raw dish gets no cooking-method entry in English; only "Salad" is put at the front of
      // the food list.
      if (formatType == FormatType.Dish)
      {
        if (ripe > 0.3f)
        {
          cooking.Add("Stir-fried");
          foodMethodRight.Add("Roasted");
        }
        else
        {
          food.Insert(0, "Salad");
          foodRight.Insert(0, "Sashimi");
        }
      }

      var names = new List<string>();
      string main = "Air";
      float biggest = 0.0f;
      foreach (var pair in foodResults)
      {
        var foodName = pair.Key.localizedName;
        if (!names.Contains(foodName))
        {
          names.Add(foodName);
        }

        if (pair.Value.size > biggest)
        {
          main = foodName;
          biggest = pair.Value.size;
        }
      }

      names.Remove(main);

      // Builds "Main with A, B and C". The "and" test uses the index in the full list, so a
      // skipped ignorable name can leave no "and".
      var result = main;
      var count = names.Count;
      if (count > 0)
      {
        for (int i = 0; i < count; i++)
        {
          var str = names[i];
          if (count <= 3 || !ignorableNames.Contains(names[i]))
          {
            // Example: main "Pork" with side names ["Pepper", "Onion"] gives "Pork with Pepper and
            // Onion".
            if (result == main)
            {
              result += $" with {str}";
            }
            else if (i == count - 1)
            {
              result += $" and {str}";
            }
            else
            {
              result += $", {str}";
            }
          }
        }
      }

      // The dish name has no alternative, so the right list gets null at the same index.
      cooking.Add(result);
      foodMethodRight.Add(null);

      leftResult.AddRange(attributes);
      leftResult.AddRange(cooking);
      leftResult.AddRange(food);
      rightResult.AddRange(attributesRight);
      rightResult.AddRange(foodMethodRight);
      rightResult.AddRange(foodRight);
      return (leftResult, rightResult);
    }
  }
}
