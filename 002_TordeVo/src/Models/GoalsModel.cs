/*
 * JSON shapes for goals: a configuration giving each step type its display text and color, and
 * goals carrying a date range, visibility, an angle range and ordered steps. Step types are read
 * and written as names through StringEnumConverter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordeVo.Models
{
    /// <summary>
    /// Root object holding the step-type configuration and the goal list.
    /// </summary>
    public class GoalsModel
    {

        [JsonProperty("Configuration")]
        public GoalsConfiguration Configuration { get; set; }

        [JsonProperty("Goals")]
        public ICollection<Goal> Goals { get; set; }
       
    }

    public class GoalsConfiguration
    {

        [JsonProperty("StepTypes")]
        public ICollection<GoalStepType> StepTypes { get; set; }

    }

    /// <summary>
    /// Matches a step type to its display text and color.
    /// </summary>
    public class GoalStepType
    {
        
        [JsonProperty("Type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public GoalStepTypesEnum Type { get; set; }
        
        [JsonProperty("Display")]
        public string  Display { get; set; }

        [JsonProperty("Color")]
        public string Color { get; set; }
        
    }

    /// <summary>
    /// From and To are nullable, so a goal may be open at either end.
    /// </summary>
    public class Goal
    {
        
        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("SubTitle")]
        public string SubTitle { get; set; }
        
        [JsonProperty("From")]
        public DateTimeOffset? From { get; set; }
        
        [JsonProperty("To")]
        public DateTimeOffset? To { get; set; }

        [JsonProperty("IsVisible")]
        public bool IsVisible { get; set; }
       
        [JsonProperty("Details")]
        public string Details { get; set; }

        /// <summary>
        /// Has no string converter, so it is serialized as its numeric value.
        /// </summary>
        [JsonProperty("StepValueType")]
        public StepValueTypeEnum StepValueType { get; set; }

        [JsonProperty("AngleStart")]
        public int AngleStart { get; set; }

        [JsonProperty("AngleEnd")]
        public int AngleEnd { get; set; }

        [JsonProperty("Steps")]
        public List<GoalStep> Steps { get; set; }

        
    }

    /// <summary>
    /// One step on a goal: a match count, its label and its value.
    /// </summary>
    public class GoalStep
    {

        [JsonProperty("Matches")]
        public int Matches { get; set; }
        
        [JsonProperty("Label")]
        public string Label { get; set; }
        
        [JsonProperty("Value")]
        public decimal Value { get; set; }
        
        /// <summary>
        /// Uses the same enum as GoalStepType.Type, so a step can be looked up in
        /// Configuration.StepTypes.
        /// </summary>
        [JsonProperty("Type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public GoalStepTypesEnum Type { get; set; }
    }
}
