/*
 * Converts colour-correction settings between several forms: RGB gain triples, logarithmic CMY
 * filter densities, a two-axis LBCC pair, four GBAM amounts passed as green, blue, amber and
 * magenta, a text form such as 30M+10Y, and 2-D XY points and click coordinates. Most conversions
 * come in pairs whose formulas undo each other, and the Change* methods are thin wrappers or
 * sign-splitting steps built on those pairs. GBAM amounts are kept one per side of two axes, amber
 * against blue and green against magenta, so at most one of each pair is non-zero. Every method is
 * static and shares nothing but the two constants.
 */
using System;
using System.Text.RegularExpressions;

namespace Dortanex.PhotoPro.Common
{
  public class CalcurateAutoAdjustSetting
  {
    /// <summary>
    /// Quarter step used by three separate calculations: the lower threshold for rounding to .5 in
    /// convertToZeroPointFive, the grid size in CalculatedValueAcquisition, and the constant under
    /// the square root in RGBtoXY. Changing it changes all three.
    /// </summary>
    private const double ROUND_POINT = 0.25;
    /// <summary>
    /// Decimal places used in SetGrayBalanceOnBlacknWhite to round normalised gains, so tiny
    /// residues become exactly zero before the zero tests that choose an angle formula.
    /// </summary>
    private const int MIXING_RGBGAINS_ROUND_DIGIT = 8;

    public static FColorInt RGBGainsToCMYFilter(Common.FColorFloat RGBGains)
    {
      var ret = new FColorInt();

      // Densities are measured against the strongest channel, so each ratio is at most 1 and each
      // logarithm is zero or negative.
      var max = Math.Max(RGBGains.R, RGBGains.G);
      max = Math.Max(RGBGains.B, max);
      
      // Density in hundredths is -100*log10(ratio) plus 0.3, truncated toward zero. For gains (1,
      // 0.5, 1), G gives 30.10 + 0.3 = 30.4, stored as 30. The strongest channels give 0.3, stored
      // as 0.
      ret.R = (int)(0.3F - 100.0 * Math.Log10(RGBGains.R / max));
      ret.G = (int)(0.3F - 100.0 * Math.Log10(RGBGains.G / max));
      ret.B = (int)(0.3F - 100.0 * Math.Log10(RGBGains.B / max));
      
      return ret;
    }

    public static FColorFloat RGBFloatGainsToCMYFloatFilter(Common.FColorFloat RGBGains)
    {
      var ret = new FColorFloat();

      var max = Math.Max(RGBGains.R, RGBGains.G);
      max = Math.Max(RGBGains.B, max);

      // Same formula as RGBGainsToCMYFilter but without truncation, so the strongest channel comes
      // out as 0.3 rather than 0, and fractional densities survive.
      ret.R = 0.3F - 100.0 * Math.Log10(RGBGains.R / max);
      ret.G = 0.3F - 100.0 * Math.Log10(RGBGains.G / max);
      ret.B = 0.3F - 100.0 * Math.Log10(RGBGains.B / max);

      return ret;
    }

    public static FColorFloat RGBFloatGainsToLBCCFloatFilter(Common.FColorFloat RGBGains)
    {
      var ret = new FColorFloat();

      FColorFloat Gains = new FColorFloat();

      // Gains are taken relative to green, so only the red/green and blue/green ratios matter and
      // the overall scale of the input is ignored.
      Gains.R = RGBGains.R / RGBGains.G;
      Gains.G = RGBGains.G / RGBGains.G;
      Gains.B = RGBGains.B / RGBGains.G;

      // With a = log2 of the red ratio and b = log2 of the blue ratio, R = 50(a - b) and B =
      // -12.5(a + b), while G is fixed at 1. Gains (2, 1, 1) give a = 1 and b = 0, hence (50, 1,
      // -12.5).
      ret.R = (Math.Log(Gains.R, 2d) - Math.Log(Gains.B, 2d)) / 0.02;
      ret.G = 1.0;
      ret.B = (Math.Log(Gains.R, 2d) + Math.Log(Gains.B, 2d)) / -0.08;

      return ret;
    }

    /// <summary>
    /// LBCCフィルタからRGBゲインへ変換
    /// </summary>
    /// <param name="LBCCFilter"></param>
    /// <returns></returns>
    public static FColorFloat LBCCFilterToRGBGains(FColorFloat LBCCFilter)
    {
      FColorFloat ret = new FColorFloat();

      // These coefficients undo the divisors in RGBFloatGainsToLBCCFloatFilter. For red, 0.01*50(a
      // - b) - 0.04*(-12.5)(a + b) gives back a. For blue, -0.5(a - b) + 0.5(a + b) gives back b.
      double REFILTER = 0.01;
      double BEFILTER = -0.01;
      double RBFILTER = -0.04;
      double BBFILTER = -0.04;

      double max = 0.0;

      double REFilter = REFILTER * LBCCFilter.R;
      double BEFilter = BEFILTER * LBCCFilter.R;
      double RBFilter = RBFILTER * LBCCFilter.B;
      double BBFilter = BBFILTER * LBCCFilter.B;

      ret.R = Math.Pow(2.0, REFilter + RBFilter);
      ret.G = 1.0;
      ret.B = Math.Pow(2.0, BEFilter + BBFilter);

      max = Math.Max(ret.R, ret.G);
      max = Math.Max(max, ret.B);

      ret.R = ret.R / max;
      ret.G = ret.G / max;
      ret.B = ret.B / max;

      return ret;
    }

    /// <summary>
    /// CMYフィルタからRGBゲインへ変換
    /// </summary>
    /// <param name="CMYFilter"></param>
    /// <returns></returns>
    public static FColorFloat CMYFilterToRGBGains(FColorInt CMYFilter)
    {
      // Undoes the logarithm of RGBGainsToCMYFilter: gain = 10^(-value/100), so 0 gives 1 and 30
      // gives about 0.501. The result is not normalised, and the 0.3 offset added on the way in is
      // not taken back.
      return new FColorFloat(
        Math.Pow(10.0D, -CMYFilter.R / 100.0D),
        Math.Pow(10.0D, -CMYFilter.G / 100.0D),
        Math.Pow(10.0D, -CMYFilter.B / 100.0D)
      );
    }

    /// <summary>
    /// CMYフィルタからRGBゲインへ変換
    /// </summary>
    /// <param name="CMYFilter"></param>
    /// <returns></returns>
    public static FColorFloat CMYFilterToRGBGains(FColorFloat CMYFilter)
    {
      // Same as the integer overload, except that fractional densities, such as those from
      // RGBFloatGainsToCMYFloatFilter, keep their precision.
      return new FColorFloat(
        Math.Pow(10.0D, -CMYFilter.R / 100.0D),
        Math.Pow(10.0D, -CMYFilter.G / 100.0D),
        Math.Pow(10.0D, -CMYFilter.B / 100.0D)
      );
    }

    /// <summary>
    /// RGBゲインをCCString形式に変換
    /// </summary>
    /// <param name="RGBGains"></param>
    /// <returns></returns>
    public static string RGBGainsToCCString(FColorFloat RGBGains)
    {
      // Letters follow the filter channels, C from R, M from G and Y from B, each preceded by its
      // truncated density.
      var cmyFilter = RGBGainsToCMYFilter(RGBGains);

      var ccString = "";
      if (cmyFilter.R == 0) {
        if (cmyFilter.G == 0) {
          if (cmyFilter.B == 0) {
            ccString = "0";
          }
          else {
            ccString = string.Format("{0}Y", cmyFilter.B);
          }
        }
        else {
          if (cmyFilter.B == 0) {
            ccString = string.Format("{0}M", cmyFilter.G);
          }
          else {
            ccString = string.Format("{0}M+{1}Y", cmyFilter.G, cmyFilter.B);
          }
        }
      }
      else {
        if (cmyFilter.G == 0) {
          if (cmyFilter.B == 0) {
            ccString = string.Format("{0}C", cmyFilter.R);
          }
          else {
            ccString = string.Format("{0}C+{1}Y", cmyFilter.R, cmyFilter.B);
          }
        }
        else {
          // When C and M are both non-zero, B is the strongest gain and its density is 0, so Y can
          // be left out.
          ccString = string.Format("{0}C+{1}M", cmyFilter.R, cmyFilter.G);
        }
      }

      // The text carries no CC: prefix, while CCStringToCMY rejects input without one. Gains (1,
      // 0.5, 1) give 30M.
      return ccString;
    }

    /// <summary>
    /// CCStringをデフォルトCMY値に変換前に渡す
    /// </summary>
    /// <param name="ccString"></param>
    /// <returns></returns>
    public static bool CCStringToCMY(string ccString, ref FColorFloat retCMY)
    {
      // The output is replaced before any check, so every false return still leaves retCMY as a
      // fresh value rather than the caller's old one.
      retCMY = new FColorFloat();

      if (string.IsNullOrEmpty(ccString))
      {
        //存在していない
        return false;
      }

      // Parsing offset, moved just past CC: once the prefix matches. The length test demands at
      // least one character after the prefix, so CC: alone is rejected.
      int iSplitPos = 0;

      //補正値計算不可
      if (ccString.Length < ("CC:".Length + 1))
      {
        return false;
      }

      // string.Equals here is ordinal and case-sensitive, so cc:30M fails.
      if (!string.Equals(ccString.Substring(0, "CC:".Length), "CC:"))
      {
        return false;
      }
      else
      {
        iSplitPos += "CC:".Length;
      }

      // The remainder after the prefix; CC:30M+10Y leaves 30M+10Y.
      string splitString = ccString.Substring(iSplitPos, ccString.Length - "CC:".Length);

      // A remainder made only of zeros, such as the 0 that RGBGainsToCCString produces, means no
      // filter on any channel.
      if (Regex.IsMatch(splitString, @"^[0]+$"))
      {
        //補正値なし
        retCMY.R = 0;
        retCMY.G = 0;
        retCMY.B = 0;
      }
      else
      {
        int iVal_C = 0;
        int iVal_M = 0;
        int iVal_Y = 0;

        bool bError = false;

        // Each +-separated token must be ASCII digits followed by one upper-case C, M or Y. An
        // empty token from a leading, trailing or doubled +, a space, or any other letter sets the
        // error flag. Tokens may come in any order, a repeated letter keeps its last value
        // (10C+20C gives C = 20), and letters that never appear stay 0.
        var splitCC = splitString.Split('+');
        foreach (var val in splitCC)
        {
          if (Regex.IsMatch(val, @"^[0-9]+[C]$"))
          {
            // The regex has already limited the text to digits, so TryParse fails only when the
            // number is too large for int.
            if (int.TryParse(val.Substring(0, val.Length - 1), out iVal_C))
            {
              continue;
            }
            else
            {
              bError = true;
              break;
            }
          }
          else if (Regex.IsMatch(val, @"^[0-9]+[M]$"))
          {
            if (int.TryParse(val.Substring(0, val.Length - 1), out iVal_M))
            {
              continue;
            }
            else
            {
              bError = true;
              break;
            }
          }
          else if (Regex.IsMatch(val, @"^[0-9]+[Y]$"))
          {
            if (int.TryParse(val.Substring(0, val.Length - 1), out iVal_Y))
            {
              continue;
            }
            else
            {
              bError = true;
              break;
            }
          }
          else
          {
            bError = true;
            break;
          }
        }

        //エラーがあれば不正値
        if (bError)
        {
          return false;
        }

        // CC:30M+10Y ends here as (0, 30, 10) in the R, G, B slots.
        retCMY.R = iVal_C;
        retCMY.G = iVal_M;
        retCMY.B = iVal_Y;
      }

      return true;
    }

    /// <summary>
    /// RGBGAINからLBCCフィルタ値を算出して返す
    /// </summary>
    /// <param name="RGBgains"></param>
    /// <returns></returns>
    public static Common.FColorFloat ChangeRGBToLBCC(Common.FColorFloat RGBgains)
    {
      return RGBFloatGainsToLBCCFloatFilter(RGBgains);
    }

    /// <summary>
    /// LBCCフィルタ値からGBAM補正値を算出して返す
    /// </summary>
    /// <param name="LBCC"></param>
    /// <param name="greenGBAM"></param>
    /// <param name="blueGBAM"></param>
    /// <param name="amberGBAM"></param>
    /// <param name="magentaGBAM"></param>
    /// <returns></returns>
    public static Common.FColorFloat ChangeLBCCToGBAM(Common.FColorFloat LBCC, ref double greenGBAM, ref double blueGBAM, ref double amberGBAM, ref double magentaGBAM)
    {
      double rConvertedData = 0.0;
      double bConvertedData = 0.0;

      //算出したLBCC値から0.5カンマあわせ値に丸める
      rConvertedData = convertToZeroPointFive(LBCC.R / 3);
      bConvertedData = convertToZeroPointFive(LBCC.B / 0.75);

      // All four outputs are cleared first, so only one value of each opposing pair can end up
      // set.
      amberGBAM = 0.0;
      blueGBAM = 0.0;
      greenGBAM = 0.0;
      magentaGBAM = 0.0;

      // The sign picks the side and the magnitude is stored: positive R becomes amber, negative R
      // becomes blue, positive B becomes green, negative B becomes magenta. LBCC (50, 1, -12.5)
      // gives 16.667, stored as amber 16.5, and -16.667, stored as magenta 16.5.
      if (0 != rConvertedData)
      {
        if (0 < rConvertedData)
        {
          amberGBAM = rConvertedData;
        }
        else
        {
          blueGBAM = -rConvertedData;
        }
      }

      if (0 != bConvertedData)
      {
        if (0 < bConvertedData)
        {
          greenGBAM = bConvertedData;
        }
        else
        {
          magentaGBAM = -bConvertedData;
        }
      }

      // Returns the input unchanged; the results exist only in the ref parameters.
      return LBCC;
    }

    /// <summary>
    /// GBAM補正値からLBCCフィルタ値へ変換
    /// </summary>
    /// <param name="greenGBAM"></param>
    /// <param name="blueGBAM"></param>
    /// <param name="amberGBAM"></param>
    /// <param name="magentaGBAM"></param>
    /// <returns></returns>
    public static Common.FColorFloat ChangeGBAMToLBCC(double greenGBAM, double blueGBAM, double amberGBAM, double magentaGBAM)
    {
      Common.FColorFloat LBCC = new FColorFloat();
      const double R_DENOMINATION = 3.0;
      const double B_DENOMINATION = 0.75;

      // Opposing amounts are subtracted. Amber 16.5 and magenta 16.5 give R = 49.5 and B =
      // -12.375, with G fixed at 1 as in the other LBCC code.
      LBCC.R = (amberGBAM * R_DENOMINATION) + (blueGBAM * -1 * R_DENOMINATION);
      LBCC.G = 1.0;
      LBCC.B = (greenGBAM * B_DENOMINATION) + (magentaGBAM * -1 * B_DENOMINATION);

      return LBCC;
    }

    /// <summary>
    /// LBCCフィルタ値をRGBGain値に変換
    /// </summary>
    /// <param name="LBCC"></param>
    /// <returns></returns>
    public static Common.FColorFloat ChangeLBCCToRGB(Common.FColorFloat LBCC)
    {
      return LBCCFilterToRGBGains(LBCC);
    }

    /// <summary>
    /// RGBGainをCMY値に変換
    /// </summary>
    /// <param name="RGBgains"></param>
    /// <returns></returns>
    public static Common.FColorFloat ChangeRGBToCMY(Common.FColorFloat RGBgains)
    {
      // Uses the floating-point conversion, so the strongest channel comes out as 0.3, not 0.
      return RGBFloatGainsToCMYFloatFilter(RGBgains);
    }

    /// <summary>
    /// CMY値からGBAM値に変換
    /// </summary>
    /// <param name="CMYDash"></param>
    /// <param name="greenGBAM"></param>
    /// <param name="blueGBAM"></param>
    /// <param name="amberGBAM"></param>
    /// <param name="magentaGBAM"></param>
    /// <param name="bChange0point5"></param>
    /// <returns></returns>
    public static Common.FColorFloat ChangeCYMToGBAM(Common.FColorFloat CMYDash, ref double greenGBAM,
                                          ref double blueGBAM, ref double amberGBAM, ref double magentaGBAM,
                                          bool bChange0point5)
    {
      double rConvertedData = 0.0;
      double bConvertedData = 0.0;

      // Subtracting the smallest channel and snapping to quarters first leaves the differences
      // computed below unchanged, apart from rounding.
      Common.FColorFloat retGBAM = CalculatedValueAcquisition(CMYDash);
      if(bChange0point5)
      {
        // Yellow minus cyan gives the amber/blue axis, and the mean of cyan and yellow minus
        // magenta gives the green/magenta axis. These undo ChangeGBAMToCMY at magnification 1,
        // where Y - C = amber - blue and (C + Y)/2 - M = green - magenta. Green 2 and amber 1 give
        // CMY (2, 0.5, 3), shifted to (1.5, 0, 2.5), hence amber 1 and green 2.
        rConvertedData = convertToZeroPointFive(retGBAM.B - retGBAM.R);
        bConvertedData = convertToZeroPointFive(( retGBAM.R / 2 + retGBAM.B / 2 ) - retGBAM.G);
      }
      else
      {
        rConvertedData = ( retGBAM.B - retGBAM.R );
        bConvertedData = ( retGBAM.R / 2 + retGBAM.B / 2 ) - retGBAM.G;
      }

      amberGBAM = 0.0;
      blueGBAM = 0.0;
      greenGBAM = 0.0;
      magentaGBAM = 0.0;

      if (0 != rConvertedData)
      {
        if (0 < rConvertedData)
        {
          amberGBAM = rConvertedData;
        }
        else
        {
          blueGBAM = -rConvertedData;
        }
      }

      if (0 != bConvertedData)
      {
        if (0 < bConvertedData)
        {
          greenGBAM = bConvertedData;
        }
        else
        {
          magentaGBAM = -bConvertedData;
        }
      }

      // Returns the shifted, quarter-rounded CMY values, not the GBAM amounts, which exist only in
      // the ref parameters.
      return retGBAM;
    }

    /// <summary>
    /// 0.5カンマ丸めのみ
    /// </summary>
    /// <param name="dNum"></param>
    /// <returns></returns>
    public static double convertToZeroPointFive(double dNum)
    {
      double retNum = 0;
      // Rounding works on the magnitude and the sign is restored at the end, so 1.2 and -1.2 round
      // to 1 and -1 alike.
      double browsNum = Math.Abs(dNum);

      double rounDown = (int)Math.Truncate(browsNum);
      double indigit = browsNum - rounDown;

      // A fractional part below 0.25 rounds down, one from 0.25 to below 0.75 becomes .5, and 0.75
      // or above rounds up. So 2.2 gives 2, 2.3 gives 2.5 and 2.8 gives 3.
      if(0.5 <= indigit)
      {
        if(0.75 <= indigit)
        {
          retNum = rounDown + 1;
        }
        else
        {
          retNum = rounDown + 0.5;
        }
      }
      else if(ROUND_POINT <= indigit)
      {
        retNum = rounDown + 0.5;
      }
      else
      {
        retNum = rounDown + 0;
      }

      if(0 > dNum)
      {
        return -retNum;
      }

      return retNum;
    }

    /// <summary>
    /// GBAM値からCMY値に変換
    /// </summary>
    /// <param name="greenGBAM"></param>
    /// <param name="blueGBAM"></param>
    /// <param name="amberGBAM"></param>
    /// <param name="magentaGBAM"></param>
    /// <param name="iMagnification"></param>
    /// <returns></returns>
    public static Common.FColorFloat ChangeGBAMToCMY(double greenGBAM, double blueGBAM, double amberGBAM, double magentaGBAM, int iMagnification)
    {
      Common.FColorFloat CMYDash = new FColorFloat();

      // Each amount adds to the filters it is built from, all scaled by iMagnification: green to C
      // and Y, blue to C plus half to M, amber to Y plus half to M, and magenta to M. Green 2 and
      // amber 1 at magnification 1 give (2, 0.5, 3); magnification 0 gives all zeros.
      CMYDash.R = (greenGBAM * iMagnification) + (blueGBAM * iMagnification);
      CMYDash.G = (magentaGBAM * iMagnification) + (blueGBAM * iMagnification / 2) + (amberGBAM * iMagnification / 2);
      CMYDash.B = (greenGBAM * iMagnification) + (amberGBAM * iMagnification);

      return CMYDash;
    }

    /// <summary>
    /// Shifts the three channels so that the smallest is 0, then snaps each fractional part to a
    /// multiple of 0.25.
    /// </summary>
    public static Common.FColorFloat CalculatedValueAcquisition(Common.FColorFloat CMYDash)
    {
      //＜ 以下、有効数字（１桁、もしくは小数点１桁）対応（小数点２位は四捨五入）を行  ＞
      Common.FColorFloat IntVal = new FColorFloat();
      double Mod = 0.0;

      // After this shift every channel is zero or positive, so each % below yields a fractional
      // part from 0 up to 1.
      double Lowest = Math.Min(Math.Min(CMYDash.B, CMYDash.G), CMYDash.R);

      IntVal.R = CMYDash.R - Lowest;
      IntVal.G = CMYDash.G - Lowest;
      IntVal.B = CMYDash.B - Lowest;

      Mod = IntVal.R % (1);
      IntVal.R = IntVal.R - Mod;
      // Adding 0.12 before truncating to quarters puts the cut points at roughly .13, .38, .63 and
      // .88. So 1.37 gives 1.25, 1.40 gives 1.5, and 0.9 moves up to 1.0.
      IntVal.R = IntVal.R + Math.Truncate((Mod + 0.12) / ROUND_POINT) * ROUND_POINT;

      Mod = IntVal.G % (1);
      IntVal.G = IntVal.G - Mod;
      IntVal.G = IntVal.G + Math.Truncate((Mod + 0.12) / ROUND_POINT) * ROUND_POINT;

      Mod = IntVal.B % (1);
      IntVal.B = IntVal.B - Mod;
      IntVal.B = IntVal.B + Math.Truncate((Mod + 0.12) / ROUND_POINT) * ROUND_POINT;

      return IntVal;
    }

    /// <summary>
    /// CMY値からRGBゲインに変換
    /// </summary>
    /// <param name="CMY"></param>
    /// <returns></returns>
    public static Common.FColorFloat ChangeCMYToRGB(Common.FColorFloat CMY)
    {
      // Calls the FColorFloat overload, so fractional CMY values are kept.
      return CMYFilterToRGBGains(CMY);
    }

    /// <summary>
    /// モノトーン時の補正値作成から補正値を更新する
    /// </summary>
    /// <param name="iX"></param>
    /// <param name="iY"></param>
    /// <param name="paramCMY"></param>
    /// <returns></returns>
    public static Common.FColorFloat MonoTorningUpdateFromKey(int iX, int iY, FColorInt paramCMY)
    {
      // Extra amount added to the green gain after conversion; it stays 0 unless the vertical step
      // leaves G below zero.
      int iG = 0;
      // Works on a new instance, so assignments below do not touch paramCMY.
      Common.FColorInt getCMYInt = new FColorInt(paramCMY.R, paramCMY.G, paramCMY.B);

      // A horizontal step takes precedence: iY is ignored whenever iX is non-zero.
      if (0 != iX)
      {
        // R and B act as one balance in which the larger side carries the value. From a tie, the
        // step adds 1 to R (iX < 0) or to B (iX > 0) whatever its size. Otherwise a positive iX
        // raises B or lowers R.
        if (getCMYInt.R == getCMYInt.B)
        {
          if (0 > iX)
          {
            getCMYInt.R++;
          }
          else
          {
            getCMYInt.B++;
          }
        }
        else if (getCMYInt.B > getCMYInt.R)
        {
          getCMYInt.B = getCMYInt.B + iX;

          // Overshooting past zero switches sides at 1, however far it went: (0, 0, 5) with iX =
          // -10 becomes (1, 0, 0).
          if (0 > getCMYInt.B)
          {
            getCMYInt.B = 0;
            getCMYInt.R = 1;
          }
        }
        else
        {
          getCMYInt.R = getCMYInt.R + -iX;

          if (0 > getCMYInt.R)
          {
            getCMYInt.R = 0;
            getCMYInt.B = 1;
          }
        }
      }
      else
      {
        // G is not clamped. A negative value goes into the conversion and yields a green gain
        // above 1.
        getCMYInt.G = getCMYInt.G + iY;

        //主軸に引っかかったらG軸に反映させる
        if(0 > getCMYInt.G)
        {
          // iG is minus the step. G 0 with iY = -1 gives a green gain of 10^0.01, about 1.023,
          // plus 1/255, about 1.027.
          iG = -1 * iY;
        }
      }

      Common.FColorFloat RGB = CMYFilterToRGBGains(getCMYInt);

      if (0 != iG)
      {
        RGB.G += (iG / 255.0);
      }

      return RGB;
    }

    public static void RGBtoXY(Common.FColorFloat RGB, out float X, out float Y)
    {
      X = 0;
      Y = 0;

      double Vec1 = 0.0, Vec2 = 0.0, T = 0.0;
      // Channels are measured against their mean, so the point depends only on the colour balance,
      // and equal channels give (0, 0).
      double wKey = (RGB.R + RGB.G + RGB.B) / 3;

      // Vec1 is how far green falls below the mean, and Vec2 is the red-blue difference scaled by
      // 1/sqrt(3).
      Vec1 = 1 - (RGB.G / wKey);
      Vec2 = (RGB.R - RGB.B) / (Math.Sqrt(3) * wKey);
      T = Math.Sqrt(Vec1 * Vec1 + Vec2 * Vec2);
      // XYtoRGB without mixing turns a point radius r into (r + r²)/2; this line solves that for
      // r. For example, 3 gives sqrt(6.25) - 0.5 = 2.
      T = Math.Sqrt(T * 2 + ROUND_POINT) - 0.5;
      // Math.Atan2 takes the vertical part first, so Vec1 acts as the vertical component and Vec2
      // as the horizontal one.
      float Ang = (float)Math.Atan2(Vec1, Vec2);
      X = (float)(T * Math.Cos(Ang));
      Y = (float)(T * Math.Sin(Ang));
    }

    public static void XYtoRGB(float x, float y, bool bColorMixing, out Common.FColorFloat RGB)
    {
      RGB = new FColorFloat();

      const double PI = 3.14159;

      double T = Math.Sqrt(x * x + y * y);
      // Math.Atan2 returns -π to π, so adding 180 moves Ang into roughly 0 to 360 degrees.
      double Ang = 180 + Math.Atan2(y, -x) * 180 / PI;  // (-180～180deg)

      if (bColorMixing)
      {
        // getColorMixingAngle recomputes the angle from x and y alone, so the value just computed
        // is discarded on this path. The radius also keeps its raw value here.
        Ang = getColorMixingAngle(x, y, Ang);
      }
      else
      {
        // Without mixing, the radius is stretched to (T + T²)/2, which RGBtoXY undoes.
        T = (T + T * T) / 2;

        if (T > 1.5)
          T = 1.5;    // ゲインがマイナスにならない範囲．（計算式が破綻するため）
      }

      // Each channel is l(1 + T·sin) of its own phase, floored at 0.025. Dividing by 1 + T makes a
      // neutral point (T = 0) give 1 for every channel.
      double l = 1 / (1 + T);
      if (bColorMixing)
      {
        //カラーミキシングの場合は色変換を行う
        float addAngle = -30.0F;	//角度補正値

        // The mixing path shifts every phase by a further -30 degrees and swaps which of G and B
        // takes the 0 and +240 phases. It returns early, so the brightening at the end is skipped.
        RGB.R = Math.Max(0.025, l * (1 + T * (Math.Sin((Ang - (120 * 2) + addAngle) * PI / 180.0))));
        RGB.B = Math.Max(0.025, l * (1 + T * (Math.Sin((Ang - 0 + addAngle) * PI / 180.0))));
        RGB.G = Math.Max(0.025, l * (1 + T * (Math.Sin((Ang + (120 * 2) + addAngle) * PI / 180.0))));
        return;
      }
      else
      {
        RGB.R = Math.Max(0.025, l * (1 + T * (Math.Sin((Ang - (120 * 2)) * PI / 180.0))));
        RGB.G = Math.Max(0.025, l * (1 + T * (Math.Sin((Ang + 0) * PI / 180.0))));
        RGB.B = Math.Max(0.025, l * (1 + T * (Math.Sin((Ang + (120 * 2)) * PI / 180.0))));
      }

      float max = (float)(Math.Max(RGB.R, RGB.G));
      max = (float)(Math.Max(RGB.B, max));
      // For a largest channel of 0.64 the factor is 1.25. At the neutral point every channel is 1,
      // so the factor is 1.
      max = (float)(Math.Sqrt(1.0F / max));      // 画色を明るくする量．ただし色合いの比率は変えない．光量ベースで使用するため２乗で加算する必要あり。
      RGB = RGB * max;
    }

    /// <summary>
    /// 補正値JSONのカラーチェックが空欄だった場合に平均値を仮セットする処理 2020.01.24
    /// </summary>
    /// <param name="cfColorAdjust"></param>
    /// <param name="ctrlHeight"></param>
    /// <param name="ctrlWidth"></param>
    /// <param name="paramCenterX"></param>
    /// <param name="paramCenterY"></param>
    /// <param name="paramScale"></param>
    /// <param name="out_clickX_bw"></param>
    /// <param name="out_clickY_bw"></param>
    /// <param name="out_x_bw"></param>
    /// <param name="out_y_bw"></param>
    public static void SetGrayBalanceOnBlacknWhite(FColorFloat cfColorAdjust, int ctrlHeight, int ctrlWidth,
      int paramCenterX, int paramCenterY, float paramScale,
      ref float out_clickX_bw, ref float out_clickY_bw, ref float out_x_bw, ref float out_y_bw)
    {
      //RGBGainsが空欄だった場合は同じ値を格納する
      if (cfColorAdjust.R == 0 && cfColorAdjust.G == 0 && cfColorAdjust.B == 0)
      {
        cfColorAdjust = new FColorFloat(0.3333333333333333, 0.3333333333333333, 0.3333333333333333);
      }

      //1.0に満たないケースの対応
      cfColorAdjust /= (cfColorAdjust.R + cfColorAdjust.G + cfColorAdjust.B);

      const float WHITE_SAMPLE = 0.90F;
      const float RADIUS = WHITE_SAMPLE * 1;	//所定の範囲に対してこの値(半径の値)を係数として掛ける

      // The control's height feeds the x offset and its width the y offset below; the larger of
      // the two sets the full radius b_size.
      int height = ctrlHeight;
      int width = ctrlWidth;

      //ゲイン→XY→XY座標化→１６ｐｔボール座標化している(R O B)RGBクリップ
      float b_size = (float)Math.Max(height, width) * RADIUS / 2;	//-1 <=y<= 1という値になる
      const float GAIN_CENTER = (float)0.33333334;

      // After normalising to sum 1, inv_clip measures how far the weakest channel sits below one
      // third. (0.5, 0.5, 0) gives 1, and near-equal thirds give almost 0. It becomes the marker's
      // distance from the centre as a fraction of b_size.
      double inv_clip = 1.0 - Math.Min(cfColorAdjust.R,
                         Math.Min(cfColorAdjust.G, cfColorAdjust.B)) / GAIN_CENTER;
      double dRadius = inv_clip;    //ここははみ出た分

      double size = dRadius * b_size;

      FColorFloat tmp_param = new FColorFloat(0.3333333333333333, 0.3333333333333333, 0.3333333333333333);

      // Removing the weakest channel's share and rescaling by inv_clip drives that channel to
      // about 0 (clamped at 0). This leaves the colour between the two remaining channels; (0.5,
      // 0.5, 0) stays (0.5, 0.5, 0).
      tmp_param.R = Math.Max(0, ((cfColorAdjust.R - (1.0 - inv_clip) * GAIN_CENTER) / inv_clip));
      tmp_param.G = Math.Max(0, ((cfColorAdjust.G - (1.0 - inv_clip) * GAIN_CENTER) / inv_clip));
      tmp_param.B = Math.Max(0, ((cfColorAdjust.B - (1.0 - inv_clip) * GAIN_CENTER) / inv_clip));
      tmp_param = tmp_param / (tmp_param.R + tmp_param.G + tmp_param.B);

      tmp_param.R = Math.Round(tmp_param.R, MIXING_RGBGAINS_ROUND_DIGIT);
      tmp_param.G = Math.Round(tmp_param.G, MIXING_RGBGAINS_ROUND_DIGIT);
      tmp_param.B = Math.Round(tmp_param.B, MIXING_RGBGAINS_ROUND_DIGIT);

      // The angle formulas undo the sectors of getColorMixingGains: R with G gives 120 - 120R, G
      // with B gives 240 - 120G, R with B gives 360 - 120B, and a pure channel gives 0, 120 or
      // 240. For (0.5, 0.5, 0) the angle is 60.
      double targetAngle = 0.0;

      if ((tmp_param.R != 0) && (tmp_param.G == 0) && (tmp_param.B == 0))
      {
        targetAngle = 0;
      }
      else if ((tmp_param.R != 0) && (tmp_param.G != 0) && (tmp_param.B == 0))
      {
        targetAngle = (120)-(120*tmp_param.R);
      }
      else if ((tmp_param.R == 0) && (tmp_param.G != 0) && (tmp_param.B == 0))
      {
        targetAngle = (120);
      }
      else if ((tmp_param.R == 0) && (tmp_param.G != 0) && (tmp_param.B != 0))
      {
        targetAngle = (240)-(120*tmp_param.G);
      }
      else if ((tmp_param.R == 0) && (tmp_param.G == 0) && (tmp_param.B != 0))
      {
        targetAngle = (240);
      }
      else if ((tmp_param.R != 0) && (tmp_param.G == 0) && (tmp_param.B != 0))
      {
        targetAngle = (360)-(120*tmp_param.B);
      }
      else if ((tmp_param.R == 0) && (tmp_param.G == 0) && (tmp_param.B == 0))
      {
        targetAngle = 0;
      }
      else if ((tmp_param.R != 0) && (tmp_param.G != 0) && (tmp_param.B != 0))
      {
        // When all three shares are non-zero, the formula is chosen by the largest share, and the
        // first three tests also compare against min.
        double max = Math.Max(tmp_param.R, Math.Max(tmp_param.G, tmp_param.B));
        double min = Math.Max(Math.Min(tmp_param.R, tmp_param.G), Math.Min(tmp_param.G, tmp_param.B));

        if ((max == tmp_param.R) && (min == tmp_param.G))
        {
          targetAngle = (120)-(120*tmp_param.R);
        }
        else if ((max == tmp_param.G) && (min == tmp_param.B))
        {
          targetAngle = (240)-(120*tmp_param.G);
        }
        else if ((max == tmp_param.B) && (min == tmp_param.R))
        {
          targetAngle = (360)-(120*tmp_param.B);
        }
        else if (max == tmp_param.R)
        {
          targetAngle = (120)-(120*tmp_param.R);
        }
        else if (max == tmp_param.G)
        {
          targetAngle = (240)-(120*tmp_param.G);
        }
        else if (max == tmp_param.B)
        {
          targetAngle = (360)-(120*tmp_param.B);
        }
      }

      double x = 0, y = 0;
      // A zero angle with zero size puts the point at the centre. 90 degrees is handled separately
      // because its tangent is unbounded.
      if ((0 == targetAngle) && (0 == size))
      {
        x = 0;
        y = 0;
      }
      else if (90 == targetAngle)
      {
        x = 0;
        y = size;
      }
      else
      {
        // x and y come from the radius and the tangent, with degrees turned into radians, and both
        // are non-negative square roots. At 60 degrees tan² = 3, so x = size/2 and y is about
        // 0.866 size.
        double tan = Math.Tan(2 * 3.14159F * targetAngle / 360);
        x = Math.Pow(size * size / ( 1 + ( tan * tan ) ), 0.50);
        y = Math.Pow(size * size - ( x * x ), 0.50);
      }

      // Signs are restored from the angle range: up to 90 gives (+, -), up to 180 gives (-, -), up
      // to 270 gives (-, +), and up to 360 gives (+, +). The 60-degree example ends at (size/2,
      // -0.866 size).
      if ((0 <= targetAngle) && (90 >= targetAngle))
      {
        x = x * 1;
        y = y * -1;
      }
      else if ((90 < targetAngle) && (180 >= targetAngle))
      {
        x = x * -1;
        y = y * -1;
      }
      else if ((180 < targetAngle) && (270 >= targetAngle))
      {
        x = x * -1;
        y = y * 1;
      }
      else if ((270 < targetAngle) && (360 >= targetAngle))
      {
        x = x * 1;
        y = y * 1;
      }

      // The offset point is moved onto the control, x by half the height and y by half the width.
      out_clickX_bw = (float)x + height / 2F;
      out_clickY_bw = (float)y + width / 2F;

      // The click point is re-expressed relative to the control centre, shifted by paramCenterX or
      // paramCenterY, and divided by paramScale.
      out_x_bw = ( out_clickX_bw + paramCenterX - ( height - 1 ) / 2F ) / paramScale;
      out_y_bw = ( out_clickY_bw + paramCenterY - ( width - 1 ) / 2F ) / paramScale;
    }

    /// <summary>
    /// Turns a point into an angle in degrees from 0 to below 360, counter-clockwise from the
    /// positive x axis. orgAngle is overwritten on every path, so it never affects the result.
    /// </summary>
    public static double getColorMixingAngle(double xBW, double yBW, double orgAngle)
    {
      double retAngle = orgAngle;

      //分母が0で割れないのでもしもの場合の角度計算

      if (0 == xBW && 0 == yBW)
      {
        retAngle = 0;
      }
      else if (0 == xBW && 0 < yBW)
      {
        retAngle = 90;
      }
      else if (0 == xBW && 0 > yBW)
      {
        retAngle = 270;
      }
      else
      {
        // Math.Atan covers only -90 to 90 degrees, so the quadrant step below adds 180 or 360;
        // (-1, 1) gives -45 + 180 = 135. Points on the x axis match no quadrant and stay at 0, so
        // (1, 0) and (-1, 0) both give 0, and getColorMixingGains tells them apart by the sign of
        // x.
        retAngle = 360 * Math.Atan(yBW / xBW) / (2 * 3.14159F);
      }

      //打点が4象限のどの位置にあるかを計算
      if (0 < xBW && 0 < yBW)
      {
        retAngle += 0;
      }
      else if (0 > xBW && 0 < yBW)
      {
        retAngle += 180;
      }
      else if (0 > xBW && 0 > yBW)
      {
        retAngle += 180;
      }
      else if (0 < xBW && 0 > yBW)
      {
        retAngle += 360;
      }

      return retAngle;
    }

    /// <summary>
    /// 色のミキシング計算を行いRGBBALANCEを見直す必要がある
    /// </summary>
    /// <param name="xBW"></param>
    /// <param name="yBW"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static Common.FColorFloat getColorMixingGains(double xBW, double yBW, double angle)
    {
      // The origin, and any angle outside 0 to 360, keep equal thirds.
      Common.FColorFloat resultMixingGains = new FColorFloat(0.3333333333333333, 0.3333333333333333, 0.3333333333333333);

      if (0 != xBW || 0 != yBW)
      {
        //Exlに設定されているゲイン値と角度の合致
        if (0 == angle || 360 == angle)
        {
          if (0 < xBW)
          {
            resultMixingGains = new FColorFloat(1, 0, 0);
          }
          else
          {
            resultMixingGains = new FColorFloat(0, 0.5, 0.5);
          }
        }
        else if ((0 < angle) && (120 > angle))
        {
          resultMixingGains = new FColorFloat((120 - angle) / 120, 1 - ((120 - angle) / 120), 0);
        }
        else if (120 == angle)
        {
          if (0 < yBW)
          {
            resultMixingGains = new FColorFloat(0.5, 0, 0.5);
          }
          else
          {
            resultMixingGains = new FColorFloat(0, 1, 0);
          }
        }
        else if ((120 < angle) && (240 > angle))
        {
          resultMixingGains = new FColorFloat(0, (240 - angle) / 120, 1 - ((240 - angle) / 120));
        }
        else if (240 == angle)
        {
          if (0 < yBW)
          {
            resultMixingGains = new FColorFloat(0, 0, 1);
          }
          else
          {
            resultMixingGains = new FColorFloat(0.5, 0.5, 0);
          }
        }
        else if ((240 < angle) && (360 > angle))
        {
          resultMixingGains = new FColorFloat(1 - ((360 - angle) / 120), 0, (360 - angle) / 120);
        }
      }

      return resultMixingGains;
    }
  }
}
