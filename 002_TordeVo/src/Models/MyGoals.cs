/*
 * Goal step kinds, and how a step's value is expressed: none, level or sum.
 */
namespace TordeVo.Models;

public enum GoalStepTypesEnum
{
	Cashback,
	Revenue
}

public enum StepValueTypeEnum
{
	None,
	Level,
	Sum
}
