using System;

public static class Weryfikacja
{
    private static readonly int[] wagiNip = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };

    /// <summary>
    /// Polish tax number: ten digits, the last being the weighted sum of the first nine modulo 11;
    /// a remainder of 10 is never valid.
    /// </summary>
    public static bool NIP(string nip)
    {
        if (nip == null || nip.Length != 10) return false;
        int suma = 0;
        for (int i = 0; i < 10; i++)
        {
            if (nip[i] < '0' || nip[i] > '9') return false;
            if (i < 9) suma += (nip[i] - '0') * wagiNip[i];
        }
        int reszta = suma % 11;
        return reszta != 10 && reszta == nip[9] - '0';
    }
}
