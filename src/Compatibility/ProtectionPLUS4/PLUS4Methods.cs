/*
 * Packs and checks numeric license codes with bit masks, shifts and constants read from
 * LookupTables. ComputeUserCode1 packs today's UTC date and random bits into one value, and
 * ComputeUserCode2 hashes identifier XML into another. ComputeTriggerCode unpacks the first value
 * with matching shifts, then searches for the code whose derived value matches an activation code.
 * EncryptNumber and DecryptNumber scatter a number's bits and a seed's bits into a marked value
 * and undo that mapping. ValidateTriggerCode runs the trigger search and the number decryption
 * together, and the other public methods are thin wrappers.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using com.garravan.Client.Licensing;

namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
    /// <summary>
    /// Contains methods for calculating statistically random numbers or validating <see cref="LicenseRight"/> trigger codes.
    /// </summary>
    public static class PLUS4Methods
    {
        /// <summary>
        /// EncryptNumber and DecryptNumber return -1 on rejected input, and ValidateTriggerCode
        /// counts a decrypted value equal to this as failure unless activationCode2 is zero.
        /// </summary>
        private const int NULL_VALUE = -1;
        private const int RANDOM_OFFSET = 1107566625;
        private const UInt32 UINT32_VAL = 3263439913;
        private const int KVAL = 271651458;

        /// <summary>
        /// Validates <see cref="LicenseRight"/> trigger codes.
        /// </summary>
        /// <param name="activationCode1"><see cref="LicenseRight.ActivationCode1"/>.</param>
        /// <param name="activationCode2"><see cref="LicenseRight.ActivationCode2"/>.</param>
        /// <param name="userCode1"><see cref="PLUS4Methods.GenerateUserCode1Value()"/>.</param>
        /// <param name="userCode2"><see cref="PLUS4Methods.GenerateUserCode2Value(List{SystemIdentifier})"/> or <see cref="PLUS4Methods.GenerateUserCode2Value(String)"/>.</param>
        /// <param name="tcSeed"><see cref="Product.TriggerCodeVersion"/></param>
        /// <param name="dataSeed"><see cref="LicenseRight.TriggerCodeDataSeed"/>.</param>
        /// <param name="code">Resulting trigger code.</param>
        /// <param name="tcData">Data that was encoded into the trigger code.</param>
        /// <returns><b>true</b> if successful, <b>false</b> otherwise.</returns>
        public static bool ValidateTriggerCode(int activationCode1, int activationCode2, int userCode1, int userCode2,
                                               int tcSeed, int dataSeed, out int code, out int tcData)
        {
            // Both outputs are set before the result is chosen, so callers receive code and tcData
            // even when the method reports failure.
            code = ComputeTriggerCode(activationCode1, userCode1, userCode2, tcSeed);
            tcData = DecryptNumber(activationCode2, dataSeed);

            // The entry 3 branch is taken only when a code was found and the data either decrypted
            // or was absent (activationCode2 of 0); the bool is whether the chosen table entry is
            // nonzero.
            return code != 0 && (NULL_VALUE != tcData || activationCode2 == 0)
                ? LookupTables.GetInt(3) != 0
                : LookupTables.GetInt(0) != 0;
        }

        /// <summary>
        /// Gets the trigger code encoded in an activation code.
        /// </summary>
        /// <param name="activationCode1"><see cref="LicenseRight.ActivationCode1"/>.</param>
        /// <param name="userCode1"><see cref="GenerateUserCode1Value()"/>.</param>
        /// <param name="userCode2"><see cref="PLUS4Methods.GenerateUserCode2Value(List{SystemIdentifier})"/> or <see cref="PLUS4Methods.GenerateUserCode2Value(String)"/>.</param>
        /// <param name="seed"><see cref="Product.TriggerCodeVersion"/>.</param>
        /// <returns>The trigger code if valid, 0 otherwise.</returns>
        public static int TCode(int activationCode1, int userCode1, int userCode2, int seed)
        {
            return ComputeTriggerCode(activationCode1, userCode1, userCode2, seed);
        }

        /// <summary>
        /// Encrypts a number using a seed value.
        /// </summary>
        /// <param name="number">Number to encrypt.</param>
        /// <param name="seed">Seed that must be used to decrypt the number.</param>
        /// <returns>The encrypted, 32-bit value.</returns>
        public static int NEncrypt(int number, int seed)
        {
            return EncryptNumber(number, seed);
        }

        /// <summary>
        /// Decrypts a number using a seed value.
        /// </summary>
        /// <param name="number">Number to decrypt.</param>
        /// <param name="seed">Seed with which number was encrypted.</param>
        /// <returns>The decrypted, 32-bit value.</returns>
        public static int NDecrypt(int number, int seed)
        {
            return DecryptNumber(number, seed);
        }

        /// <summary>
        /// Generates a pseudo-random number that is used for encoding a trigger code.
        /// </summary>
        /// <returns>The <b>UserCode1</b> value.</returns>
        public static int GenerateUserCode1Value()
        {
            // Each call draws fresh random bits, so two calls on the same day usually give
            // different values.
            return ComputeUserCode1();
        }

        /// <summary>
        /// Generates a pseudo-random number that is used for encoding a trigger code.
        /// </summary>
        /// <param name="identifiers">list of <see cref="SystemIdentifier"/> objects.</param>
        /// <returns>The <b>UserCode2</b> value.</returns>
        public static int GenerateUserCode2Value(List<SystemIdentifier> identifiers)
        {
            // Serializes the identifiers to activation-data XML and hashes its OuterXml, so a list
            // and that XML string give the same value.
            return GenerateUserCode2Value(SystemIdentifier.GenerateActivationDataXml(identifiers).OuterXml);
        }

        /// <summary>
        /// Generates a pseudo-random number that is used for encoding a trigger code.
        /// </summary>
        /// <param name="identifiers">XML containing included, hashed <see cref="SystemIdentifier"/> objects.</param>
        /// <returns>The <b>UserCode2</b> value.</returns>
        public static int GenerateUserCode2Value(string identifiers)
        {
            return ComputeUserCode2(identifiers);
        }

        private static int ComputeTriggerCode(int activationCode1, int userCode1, int userCode2, int seed)
        {
            seed += LookupTables.GetInt(79);
            // Raises userCode2 to a floor of entry 3, so any smaller or negative value is treated
            // as that floor.
            if (userCode2 < LookupTables.GetInt(3))
            {
                userCode2 = LookupTables.GetInt(3);
            }

            // Unpacks userCode1 into the fields that ComputeUserCode1 packs. The shifts by entries
            // 1188, 8 and 1115 match its month, day and year shifts, and adding entry 1191 to
            // third restores the year offset it subtracts.
            int masked = userCode1 & LookupTables.GetInt(1187);
            int first = masked >> LookupTables.GetInt(1188);
            masked = userCode1 & LookupTables.GetInt(1189);
            int second = masked >> LookupTables.GetInt(8);
            masked = userCode1 & LookupTables.GetInt(1190);
            int third = (masked >> LookupTables.GetInt(1115)) + LookupTables.GetInt(1191);
            // offset joins the low random bits, masked with entry 1180 as in ComputeUserCode1,
            // with a second masked field shifted down.
            masked = userCode1 & LookupTables.GetInt(1180);
            int offset = masked;
            masked = (userCode1 & LookupTables.GetInt(1192)) >> LookupTables.GetInt(1117);
            offset += masked;

            // Both terms use int arithmetic, which wraps on overflow in the default unchecked
            // context, and the comparison below depends on those wrapped bits.
            int multiplier = first * LookupTables.GetInt(1193) + second * LookupTables.GetInt(39) + third * LookupTables.GetInt(1171);
            int addend = (offset + userCode2 + seed * LookupTables.GetInt(4)) * LookupTables.GetInt(2) + offset + seed;

            // Tries candidate codes from entry 3 up to entry 590 in steps of entry 3 and returns
            // the first match, so when several codes fit, the lowest one wins.
            for (int code = LookupTables.GetInt(3); code <= LookupTables.GetInt(590); code += LookupTables.GetInt(3))
            {
                // Because & binds looser than +, the full value multiplier * k + addend is masked
                // before it is compared with activationCode1.
                if ((multiplier * (LookupTables.GetInt(1176) + LookupTables.GetInt(2) * code) + addend & LookupTables.GetInt(1194)) == activationCode1)
                {
                    return code;
                }
            }

            // Reached when no candidate matched; ValidateTriggerCode compares this result with 0
            // to detect failure.
            return LookupTables.GetInt(0);
        }

        private static int EncryptNumber(int number, int seed)
        {
            int seedBits = LookupTables.GetInt(0);

            // A number above the limit in entry 1195 is rejected with -1 before any bits are
            // mapped.
            if (number > LookupTables.GetInt(1195))
            {
                return -1;
            }

            // Starts from the marker in entry 1196, which DecryptNumber requires under the entry
            // 1210 mask.
            int result = LookupTables.GetInt(1196);

            // Each of the eight seed tests sets one target bit. DecryptNumber repeats the same
            // eight tests and demands an exact match, so the two lists must stay identical.
            if ((seed & LookupTables.GetInt(3)) != 0) seedBits |= LookupTables.GetInt(1197);
            if ((seed & LookupTables.GetInt(2)) != 0) seedBits |= LookupTables.GetInt(1198);
            if ((seed & LookupTables.GetInt(1)) != 0) seedBits |= LookupTables.GetInt(1179);
            if ((seed & LookupTables.GetInt(8)) != 0) seedBits |= LookupTables.GetInt(2);
            if ((seed & LookupTables.GetInt(74)) != 0) seedBits |= LookupTables.GetInt(1123);
            if ((seed & LookupTables.GetInt(102)) != 0) seedBits |= LookupTables.GetInt(220);
            if ((seed & LookupTables.GetInt(59)) != 0) seedBits |= LookupTables.GetInt(1199);
            if ((seed & LookupTables.GetInt(1123)) != 0) seedBits |= LookupTables.GetInt(1178);

            result |= seedBits;

            // Each of these fourteen tests moves one number bit to a new position. DecryptNumber
            // holds the same fourteen pairs with source and target swapped, so any change here
            // needs the mirror change there.
            if ((number & LookupTables.GetInt(3)) != 0) result |= LookupTables.GetInt(1200);
            if ((number & LookupTables.GetInt(2)) != 0) result |= LookupTables.GetInt(1201);
            if ((number & LookupTables.GetInt(1)) != 0) result |= LookupTables.GetInt(74);
            if ((number & LookupTables.GetInt(8)) != 0) result |= LookupTables.GetInt(1);
            if ((number & LookupTables.GetInt(74)) != 0) result |= LookupTables.GetInt(1202);
            if ((number & LookupTables.GetInt(102)) != 0) result |= LookupTables.GetInt(1066);
            if ((number & LookupTables.GetInt(59)) != 0) result |= LookupTables.GetInt(1203);
            if ((number & LookupTables.GetInt(1123)) != 0) result |= LookupTables.GetInt(1204);
            if ((number & LookupTables.GetInt(1066)) != 0) result |= LookupTables.GetInt(1205);
            if ((number & LookupTables.GetInt(1179)) != 0) result |= LookupTables.GetInt(1206);
            if ((number & LookupTables.GetInt(22)) != 0) result |= LookupTables.GetInt(1207);
            if ((number & LookupTables.GetInt(1208)) != 0) result |= LookupTables.GetInt(59);
            if ((number & LookupTables.GetInt(220)) != 0) result |= LookupTables.GetInt(1208);
            if ((number & LookupTables.GetInt(1119)) != 0) result |= LookupTables.GetInt(1209);

            return result;
        }

        private static int DecryptNumber(int number, int seed)
        {
            int result = LookupTables.GetInt(0);
            int seedBits = LookupTables.GetInt(0);

            // Unlike in EncryptNumber, the seed is masked with entry 1180 before its bits are
            // tested.
            seed &= LookupTables.GetInt(1180);

            // The mask goes through uint, so it is zero-extended to long before the 64-bit and; a
            // value without the marker from entry 1196 returns -1.
            if (LookupTables.GetInt(1196) != (number & (long)(uint)LookupTables.GetInt(1210)))
            {
                return -1;
            }

            if ((seed & LookupTables.GetInt(3)) != 0) seedBits |= LookupTables.GetInt(1197);
            if ((seed & LookupTables.GetInt(2)) != 0) seedBits |= LookupTables.GetInt(1198);
            if ((seed & LookupTables.GetInt(1)) != 0) seedBits |= LookupTables.GetInt(1179);
            if ((seed & LookupTables.GetInt(8)) != 0) seedBits |= LookupTables.GetInt(2);
            if ((seed & LookupTables.GetInt(74)) != 0) seedBits |= LookupTables.GetInt(1123);
            if ((seed & LookupTables.GetInt(102)) != 0) seedBits |= LookupTables.GetInt(220);
            if ((seed & LookupTables.GetInt(59)) != 0) seedBits |= LookupTables.GetInt(1199);
            if ((seed & LookupTables.GetInt(1123)) != 0) seedBits |= LookupTables.GetInt(1178);

            // A number encrypted under a different seed fails here, because its seed bits, masked
            // with entry 1211, differ from the recomputed ones.
            if (seedBits != (number & LookupTables.GetInt(1211)))
            {
                return -1;
            }

            // Moves each mapped bit back to its source position, undoing the fourteen moves made
            // in EncryptNumber.
            if ((number & LookupTables.GetInt(1200)) != 0) result |= LookupTables.GetInt(3);
            if ((number & LookupTables.GetInt(1201)) != 0) result |= LookupTables.GetInt(2);
            if ((number & LookupTables.GetInt(74)) != 0) result |= LookupTables.GetInt(1);
            if ((number & LookupTables.GetInt(1)) != 0) result |= LookupTables.GetInt(8);
            if ((number & LookupTables.GetInt(1202)) != 0) result |= LookupTables.GetInt(74);
            if ((number & LookupTables.GetInt(1066)) != 0) result |= LookupTables.GetInt(102);
            if ((number & LookupTables.GetInt(1203)) != 0) result |= LookupTables.GetInt(59);
            if ((number & LookupTables.GetInt(1204)) != 0) result |= LookupTables.GetInt(1123);
            if ((number & LookupTables.GetInt(1205)) != 0) result |= LookupTables.GetInt(1066);
            if ((number & LookupTables.GetInt(1206)) != 0) result |= LookupTables.GetInt(1179);
            if ((number & LookupTables.GetInt(1207)) != 0) result |= LookupTables.GetInt(22);
            if ((number & LookupTables.GetInt(59)) != 0) result |= LookupTables.GetInt(1208);
            if ((number & LookupTables.GetInt(1208)) != 0) result |= LookupTables.GetInt(220);
            if ((number & LookupTables.GetInt(1209)) != 0) result |= LookupTables.GetInt(1119);

            return result;
        }

        private static int ComputeUserCode1()
        {
            int result = LookupTables.GetInt(0);
            // Uses the UTC calendar date, so the packed date can differ from the local date near
            // midnight.
            DateTime today = DateTime.UtcNow.Date;

            // Month, day and year minus entry 1191 are added at the same shifts that
            // ComputeTriggerCode uses to read them back.
            result += (today.Month << LookupTables.GetInt(1188));
            result += (today.Day << LookupTables.GetInt(8));
            result += ((today.Year - LookupTables.GetInt(1191)) << LookupTables.GetInt(1115));

            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(randomBytes);
            }
            // Clearing the sign bit keeps random non-negative before it is masked.
            int random = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;

            // The low bits go in unchanged, while a second slice is shifted down by entry 8 and
            // then up by entry 1155 into another field.
            result += random & LookupTables.GetInt(1180);
            result += ((random & LookupTables.GetInt(1212)) >> LookupTables.GetInt(8)) << LookupTables.GetInt(1155);

            return result;
        }

        private static int ComputeUserCode2(string identifiers)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // A null identifiers string throws at ToCharArray, and the SHA-1 hash is always 20
            // bytes.
            byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(identifiers.ToCharArray()));

            int result = BitConverter.ToInt32(hash, LookupTables.GetInt(0));

            // Each step reads four bytes starting at index and XORs in that value divided by
            // index, using truncating integer division.
            for (int index = LookupTables.GetInt(1); index < hash.Length; index += LookupTables.GetInt(1))
            {
                int value = BitConverter.ToInt32(hash, index);
                result ^= value / index;
            }

            // Masked with entry 1194, the same mask that ComputeTriggerCode applies to its
            // candidate value.
            result &= LookupTables.GetInt(1194);
            return result;
        }
    }
}
