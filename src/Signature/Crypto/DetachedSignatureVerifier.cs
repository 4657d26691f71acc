/*
 * Checks one detached CAdES signature against document content and returns the outcome in a result
 * object instead of throwing. The signature is base64-decoded, and a CAdES level is chosen from
 * the bytes and whether the certificate is self-signed. A matching validator checks the signature,
 * and signer name, role and date are read from its signer. The certificate chain is then validated
 * and the key algorithm OID recorded. Any exception stops this sequence and is reported as
 * IsSignatureValid false with ErrorMessage.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Welletec.Pilot.SDK;
using CryptoProvider.CryptoAPI.Common;
using CryptoProvider.CryptoAPI.Common.SignatureValidators;
using Org.BouncyCastle.Utilities.Encoders;

namespace Welletec.Pilot.PilotPDF.Signature.Crypto
{
    /// <summary>
    /// Результат проверки одной отрезанной подписи.
    /// </summary>
    internal class DetachedSignatureVerificationResult
    {
        public bool IsSignatureValid { get; set; }
        public bool IsCertificateValid { get; set; }

        public string SignerName { get; set; }
        public string SignerRole { get; set; }
        public string SignDate { get; set; }

        public CadesType CadesType { get; set; }
        public string PublicKeyOid { get; set; }
        public X509Certificate Certificate { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Проверяет подпись по сырым байтам:
    /// - base64 декодирование
    /// - определение CADES-типа и создание соответствующего валидатора
    /// - валидация подписи и цепочки сертификата
    /// - извлечение имени подписанта и роли
    /// </summary>
    internal class DetachedSignatureVerifier
    {
        public DetachedSignatureVerificationResult Verify(Stream document, byte[] signatureBase64)
        {
            var result = new DetachedSignatureVerificationResult();

            try
            {
                // 1. Декодируем base64
                var bytes = Base64.Decode(signatureBase64);

                // 2. Определяем CADES-уровень и создаём валидатор
                var selfSigned = SigningUtils.IsCertificateSelfSigned(bytes);
                var cadesLevel = Asn1Helper.GetCadesType(bytes, selfSigned);
                // The validator gets the whole document as a byte array, not the stream.
                var validator = SignatureValidatorFactory.GetValidator(cadesLevel, bytes, SigningUtils.StreamToArray(document));

                // 3. Проверяем подпись
                validator.ValidateSignature();

                var signer = validator.Signer;
                // Only the common-name part of the certificate subject is kept.
                result.SignerName = SigningUtils.GetCNPart(signer.Certificate.Subject);
                result.SignerRole = Asn1Helper.GetSignerRole(signer);
                result.SignDate = SigningUtils.GetSignDate(signer, cadesLevel);
                result.CadesType = ToCadesType(cadesLevel);
                result.Certificate = signer.Certificate;
                // Set only after ValidateSignature returns. Any later exception, including one
                // from certificate validation, is caught below and resets it to false.
                result.IsSignatureValid = true;

                // 4. Проверяем цепочку сертификатов
                result.IsCertificateValid = validator.ValidateCertificate(out _);

                // 5. Извлекаем OID публичного ключа
                result.PublicKeyOid = signer.Certificate.PublicKey.Oid.Value;
            }
            catch (Exception ex)
            {
                // Fields filled before the exception keep their values, so a failed result can
                // still carry a signer name and certificate.
                result.IsSignatureValid = false;
                result.ErrorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Maps the library level onto the local enum by integer value, so both enums must number
        /// their members the same from 0 to 8. Any other value throws, and Verify turns that into
        /// an invalid result carrying the exception message.
        /// </summary>
        private static CadesType ToCadesType(CadesLevel level)
        {
            var value = (int)level;
            if (value < 0 || value > 8)
                throw new ArgumentOutOfRangeException(nameof(level), level, null);
            return (CadesType)value;
        }
    }
}
