/*
 * Validates a credit card form with FluentValidation: a name, a number that passes the shared card
 * check, an unexpired MM/YY expiry and a CVV of at least three characters; parsing the expiry also
 * writes the model's ExpirationDate.
 */
using System;
using FluentValidation;
using TordeVo.Helpers;

namespace TordeVo.ViewModels.Convocation
{
	public class CreditCardValidator : AbstractValidator<CreditCardRegisterPageViewModel>
	{
		public CreditCardValidator()
		{
			RuleFor(x => x.Name)
				.NotEmpty()
				.WithMessage("Informe o nome exatamente como está no cartão");

			RuleFor(x => x.Number)
				.NotEmpty()
				.WithMessage("Informe o número do cartão")
				.Must(x => IsValidHelper.IsValidCreditCard(x))
				.WithMessage("Número inválido");

			RuleFor(x => x.Expiration)
				.NotEmpty()
				.WithMessage("Informe a data de validade no formato Mês/Ano com 2 dígitos cada, ex.: 05/25")
				.Length(5)
				.WithMessage("Informe a data de validade no formato Mês/Ano com 2 dígitos cada, ex.: 05/25")
				.DependentRules(() =>
				{
					// Runs only after Expiration has passed both the non-empty and the
					// exactly-five-characters checks.
					RuleFor(x => x.ExpirationDate)
						.Must((x, y) =>
						{
							if (!string.IsNullOrWhiteSpace(x.Expiration))
							{
								var expirationDate = x.Expiration.Split(new string[] {"/"}, StringSplitOptions.None);

								if (expirationDate.Length >= 2 &&
									DateTime.TryParseExact($"01/{expirationDate[0]}/20{expirationDate[1]}", "dd/MM/yyyy", null,
									 System.Globalization.DateTimeStyles.None,
									 out var expiration))
								{
									y = expiration;
									x.ExpirationDate = expiration;
								}
							}

							// If parsing failed, y still holds the model's earlier ExpirationDate,
							// and null fails the rule.
							if (y is null)
								return false;

							// May 2025 gives 1 June minus one day, which is 31 May, so the card
							// stays valid through the last day of its month.
							var finalDay = y.Value.AddMonths(1);

							return finalDay.AddDays(-1) >= DateTime.Today;
						})
						.WithMessage("Data de validade inválida");
				});

			RuleFor(x => x.Cvv)
				.Cascade(CascadeMode.Stop)
				.NotEmpty()
				.WithMessage("Informe o código de segurança")
				.MinimumLength(3)
				.WithMessage("O código de segurança deve conter pelo menos 3 números");
		}
	}
}
