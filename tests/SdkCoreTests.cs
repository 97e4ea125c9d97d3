/*
 * Tests two core SDK steps. The first sends a timestamp request to a LoopbackServer whose reply
 * sets the SDK's clock gap. The second encrypts the login password with RSA and decrypts it here
 * with the private half of a freshly made key.
 */
using System;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.RSA;
using Xunit;

namespace DorviNix.Tests
{
    [Collection("server")]
    public class SdkCoreTests
    {
        [Fact]
        public async Task TimeStampRequestGoesOutAndItsReplyIsParsed()
        {
            string query = null;
            // The server's time is set 3,600,000 ms ahead, so the gap the SDK records must land
            // near that value; the range allows 10 seconds either way.
            long serverTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3600000;
            using (var server = new LoopbackServer(request =>
            {
                query = request.Url.Query;
                return "{\"api\":\"mtop.common.getTimestamp\",\"ret\":[\"SUCCESS::ok\"],\"data\":{\"t\":\"" + serverTime + "\"}}";
            }))
            {
                BaseConfigRes.SetAppKeySecret("testkey", "testsecret");
                var done = new TaskCompletionSource<TBEventArgs>();
                var getter = new TimeStampGetter();
                getter.HandleTBEvent += (s, e) => done.TrySetResult(e);
                getter.FetchData(null);

                // WaitAsync bounds the wait at 20 seconds, so a lost reply fails the test instead
                // of hanging it.
                TBEventArgs reply = await done.Task.WaitAsync(TimeSpan.FromSeconds(20));
                Assert.Equal(2, reply.m_EventId);
                Assert.Equal(TbResultCode.TBR_SUCCESS, reply.m_Result);
                Assert.Contains("api=mtop.common.getTimestamp", query);
                Assert.InRange(Tools.MillisecondsTimeGap, 3590000, 3610000);
            }
        }

        [Fact]
        public void LoginPasswordIsEncryptedWithTheServersPublicKey()
        {
            using (RSA rsa = RSA.Create(1024))
            {
                RSAParameters key = rsa.ExportParameters(true);
                // Unsigned big-endian, which is how RSAParameters stores its byte arrays.
                BigInteger modulus = new BigInteger(key.Modulus, true, true);
                BigInteger exponent = new BigInteger(key.Exponent, true, true);
                BigInteger privateExponent = new BigInteger(key.D, true, true);

                // The public key is given as decimal modulus and exponent joined by a literal
                // backslash-n.
                string cipherHex = RSAUtil.RSAEncrypt("s3cret-pw", modulus + "\\n" + exponent);

                // A leading 0 stops HexNumber parsing from reading a high first digit as a
                // negative value. Raw modular exponentiation with D must give back exactly the
                // UTF-8 bytes, so the ciphertext has to be the bare message raised to the
                // exponent.
                BigInteger cipher = BigInteger.Parse("0" + cipherHex, System.Globalization.NumberStyles.HexNumber);
                byte[] plain = BigInteger.ModPow(cipher, privateExponent, modulus).ToByteArray(true, true);
                Assert.Equal("s3cret-pw", Encoding.UTF8.GetString(plain));
            }
        }
    }
}
