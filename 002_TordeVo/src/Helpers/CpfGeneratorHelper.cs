/*
 * Produces an 11-digit string: nine random digits followed by two check digits, each taken from a
 * weighted digit sum modulo 11.
 */
using System;

namespace TordeVo.Helpers;

public static class CpfGeneratorHelper
{
    public static string Gerar()
    {
        int d1 = 0, d2 = 0;
        int[] digitos1 = [10, 9, 8, 7, 6, 5, 4, 3, 2];
        int[] digitos2 = [11, 10, 9, 8, 7, 6, 5, 4, 3, 2];

        // The exclusive upper bound keeps this at exactly nine digits.
        string cpf = new Random().Next(100000000, 999999999).ToString();

        for (int i = 0; i < 9; i++)
        {
            d1 += int.Parse(cpf[i].ToString()) * digitos1[i];
        }

        d2 = (d1 % 11);
        // Remainders 0 or 1 give 0, and others give 11 minus the remainder, so only one digit is
        // appended.
        cpf += (d2 < 2 ? 0 : 11 - d2);

        d1 = 0;

        // The second pass also weighs the first check digit.
        for (int i = 0; i < 10; i++)
        {
            d1 += int.Parse(cpf[i].ToString()) * digitos2[i];
        }

        d2 = (d1 % 11);
        cpf += (d2 < 2 ? 0 : 11 - d2);

        return cpf;
    }
}
